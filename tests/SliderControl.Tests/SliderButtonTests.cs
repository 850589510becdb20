using System.Drawing;
using Xunit;

namespace SliderControl.Tests
{
    public class SliderButtonTests
    {
        static Image Square(Color color) {
            Bitmap bitmap = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bitmap)) {
                g.Clear(color);
            }
            return bitmap;
        }

        static SliderButton Place(TypeSlider type) {
            SliderButton slider = new SliderButton();
            slider.Initialize(type, 10, 5, 200, 200, Square(Color.Blue), Square(Color.Green), Square(Color.Red), null);
            return slider;
        }

        #region Place
        [Fact]
        public void InitializeSizesTheControlAndShowsTheThumbAtZero() {
            SliderButton horizontal = Place(TypeSlider.Horizontal);
            Assert.Equal(new Size(220, 20), horizontal.Size);
            Assert.Equal(new Point(10, 5), horizontal.Location);
            Assert.Equal(0, horizontal.GetProperty(PropertyGetSlider.LowLimit));
            Assert.Equal(200, horizontal.GetProperty(PropertyGetSlider.HighLimit));
            Assert.Equal(0, horizontal.GetPropertyLong(PropertyGetSlider.SliderPositionX));
            Assert.True(horizontal.Controls[0].Visible);

            SliderButton vertical = Place(TypeSlider.Vertical);
            Assert.Equal(new Size(20, 220), vertical.Size);
            vertical.SetProperty(PropertySetSlider.SliderPositionY, 100000L);
            Assert.Equal(200, vertical.GetProperty(PropertyGetSlider.SliderLocationY));
            Assert.Equal(100000, vertical.GetPropertyLong(PropertyGetSlider.SliderPositionY));
        }
        #endregion
    }
}

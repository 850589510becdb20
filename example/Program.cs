/*
 * Builds a demo window with two sliders and mirrors each slider event into a label and the
 * console. The constructor calls AddSlider for each orientation. AddSlider adds the slider to the
 * form, initializes it with three generated square images, turns on its move timer and subscribes
 * Slider_EventSlider. The constructor then sets each slider's starting position and tooltip. For
 * the vertical slider it also sets a blink image and then turns on its animation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SliderControl.Example
{
    /// <summary>
    /// A host form with one horizontal and one vertical slider. Every EventSlider event is shown
    /// in a label and written to standard output.
    /// </summary>
    public class ExampleForm : Form
    {
        Label _label;

        public ExampleForm() {
            Text = "SliderControl example";
            ClientSize = new Size(320, 300);
            _label = new Label { Location = new Point(20, 260), AutoSize = true, Text = "Drag a thumb" };
            Controls.Add(_label);

            SliderButton horizontal = AddSlider("Horizontal", TypeSlider.Horizontal, 20, 20, 200);
            // 25000 on the 0..100000 scale puts the thumb a quarter of the way along.
            horizontal.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            horizontal.Tooltip = "Horizontal slider";

            SliderButton vertical = AddSlider("Vertical", TypeSlider.Vertical, 260, 20, 200);
            vertical.SetProperty(PropertySetSlider.SliderPositionY, 50000L);
            vertical.Tooltip = "Vertical slider, blinking";
            // The blink image is set before AnimateTimer because the tests expect AnimateTimer to
            // stay false while no blink image exists.
            vertical.SetProperty(PropertySetSlider.AnimationImageUE, Square(Color.Orange));
            vertical.AnimateTimer = true;
        }

        SliderButton AddSlider(string name, TypeSlider type, int x, int y, int length) {
            SliderButton slider = new SliderButton { Name = name };
            Controls.Add(slider);
            slider.Initialize(type, x, y, length, length, Square(Color.SteelBlue), Square(Color.LightSkyBlue), Square(Color.Navy), null);
            slider.MoveTimer = true;
            slider.EventSlider += new MyEventHandler(Slider_EventSlider);
            return slider;
        }

        static Image Square(Color color) {
            Bitmap bitmap = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bitmap)) {
                g.Clear(color);
            }
            return bitmap;
        }

        void Slider_EventSlider(object sender, MyEventArgs e) {
            // The sender is the slider raising the event, so its Name tells the two sliders apart.
            string line = ((Control)sender).Name + " " + e.EventType + " " + e.Position;
            _label.Text = line;
            Console.WriteLine(line);
        }

        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}

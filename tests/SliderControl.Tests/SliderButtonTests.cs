/*
 * Drives SliderButton through its public API and through its protected WinForms event methods,
 * without showing any form, and checks positions, images and the event stream. Place builds a
 * slider at (10, 5) with a 200-pixel range and records each EventSlider argument in _events.
 * Events turns that record into an "EventType:Position" string and empties it, so each assertion
 * sees only what happened since the previous call. Raise and Drag synthesize mouse input, and
 * PumpUntil pumps the message queue so timer-driven events can arrive. Positions use the 0..100000
 * scale, so 50 pixels of the 200-pixel range reads as 25000.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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

        /// <summary>
        /// Assert.Same checks on the thumb's Image compare against these exact instances to tell
        /// which state image is shown.
        /// </summary>
        static readonly Image _normal = Square(Color.Blue);
        static readonly Image _hover = Square(Color.Green);
        static readonly Image _pressed = Square(Color.Red);

        /// <summary>
        /// xUnit builds a fresh instance of the class for each test, so this log starts empty in
        /// every test.
        /// </summary>
        readonly List<MyEventArgs> _events = new List<MyEventArgs>();

        SliderButton Place(TypeSlider type) {
            SliderButton slider = new SliderButton();
            // With these 20-pixel images the tests expect a 220x20 control when horizontal and a
            // 20x220 control when vertical.
            slider.Initialize(type, 10, 5, 200, 200, _normal, _hover, _pressed, null);
            slider.EventSlider += (sender, e) => _events.Add(e);
            return slider;
        }

        string Events() {
            string log = string.Join(" ", _events.Select(e => e.EventType + ":" + e.Position));
            _events.Clear();
            return log;
        }

        /// <summary>
        /// Raises a control's own protected event method, such as OnMouseDown.
        /// </summary>
        static void Raise(Control control, string method, EventArgs e) {
            // GetMethod on typeof(Control) finds the protected method, and Invoke dispatches
            // virtually, so any override on the control's own type runs as if Windows had sent the
            // event.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static MouseEventArgs Mouse(MouseButtons button, int x, int y) {
            return new MouseEventArgs(button, 1, x, y, 0);
        }

        /// <summary>
        /// Enters the thumb, presses it at (5, 5) and moves it to (x, y).
        /// </summary>
        static void Drag(SliderButton slider, int x, int y) {
            // The thumb is the slider's first child control, and the tests reach it through
            // Controls[0].
            Control thumb = slider.Controls[0];
            Raise(thumb, "OnMouseEnter", EventArgs.Empty);
            Raise(thumb, "OnMouseMove", Mouse(MouseButtons.None, 5, 5));
            Raise(thumb, "OnMouseDown", Mouse(MouseButtons.Left, 5, 5));
            // The press is at (5, 5), so a move to (55, 5) is a 50-pixel drag: a quarter of the
            // 200-pixel range, hence the 25000 the drag tests expect.
            Raise(thumb, "OnMouseMove", Mouse(MouseButtons.Left, x, y));
        }

        static bool PumpUntil(Func<bool> condition) {
            Stopwatch watch = Stopwatch.StartNew();
            // Application.DoEvents lets timers and invoked callbacks queued on this thread run.
            // The loop gives up after 3000 ms, so an Assert.False on the result waits the full
            // three seconds.
            while (!condition() && watch.ElapsedMilliseconds < 3000) {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more so a change during the last sleep still counts.
            return condition();
        }

        #region Place
        [Fact]
        public void InitializeSizesTheControlAndShowsTheThumbAtZero() {
            SliderButton horizontal = Place(TypeSlider.Horizontal);
            // 220 is the 200-pixel range plus the 20-pixel thumb along the slider, and the height
            // is the thumb's 20.
            Assert.Equal(new Size(220, 20), horizontal.Size);
            Assert.Equal(new Point(10, 5), horizontal.Location);
            Assert.Equal(0, horizontal.GetProperty(PropertyGetSlider.LowLimit));
            Assert.Equal(200, horizontal.GetProperty(PropertyGetSlider.HighLimit));
            Assert.Equal(0, horizontal.GetPropertyLong(PropertyGetSlider.SliderPositionX));
            Assert.True(horizontal.Controls[0].Visible);

            SliderButton vertical = Place(TypeSlider.Vertical);
            Assert.Equal(new Size(20, 220), vertical.Size);
            // 100000, the top of the scale, maps to pixel 200, the high limit.
            vertical.SetProperty(PropertySetSlider.SliderPositionY, 100000L);
            Assert.Equal(200, vertical.GetProperty(PropertyGetSlider.SliderLocationY));
            Assert.Equal(100000, vertical.GetPropertyLong(PropertyGetSlider.SliderPositionY));
        }
        #endregion

        #region Drag
        [Fact]
        public void DragReportsLivePositionAndCommitsOnRelease() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            PictureBox thumb = (PictureBox)slider.Controls[0];
            Drag(slider, 55, 5);
            Assert.Same(_pressed, thumb.Image);
            // While the button is held, the live position already reads 25000, but the committed
            // SliderPositionX stays 0 until release.
            Assert.Equal(25000, slider.GetPropertyLong(PropertyGetSlider.SliderCurrentPositionX));
            Assert.Equal(0, slider.GetPropertyLong(PropertyGetSlider.SliderPositionX));

            Raise(thumb, "OnMouseUp", Mouse(MouseButtons.Left, 55, 5));
            Assert.Equal("MouseEnter:0 MouseDown:0 MouseMoved:25000 MouseUp:25000", Events());
            Assert.Same(_hover, thumb.Image);
            // After release the committed pixel location is 50, from the same 50-pixel drag.
            Assert.Equal(50, slider.GetProperty(PropertyGetSlider.SliderLocationX));
        }

        [Fact]
        public void DragPastTheEndsPinsAtTheLimits() {
            SliderButton horizontal = Place(TypeSlider.Horizontal);
            Drag(horizontal, -40, 5);
            // Dragging to -40 and then to 300 overshoots both ends, and the events report 0 and
            // 100000 rather than values outside the scale.
            Raise(horizontal.Controls[0], "OnMouseMove", Mouse(MouseButtons.Left, 300, 5));
            Raise(horizontal.Controls[0], "OnMouseUp", Mouse(MouseButtons.Left, 300, 5));
            Assert.Equal("MouseEnter:0 MouseDown:0 MouseMoved:0 MouseMoved:100000 MouseUp:100000", Events());

            // Exactly at the vertical limit the strict bound sends the move through ClampDeltaY.
            SliderButton vertical = Place(TypeSlider.Vertical);
            Drag(vertical, 5, 205);
            Raise(vertical.Controls[0], "OnMouseUp", Mouse(MouseButtons.Left, 5, 205));
            Assert.Equal("MouseEnter:0 MouseDown:0 MouseMoved:100000 MouseUp:100000", Events());
            Assert.Equal(200, vertical.GetProperty(PropertyGetSlider.SliderLocationY));
        }

        [Fact]
        public void LeaveDuringDragSkipsTheCommitAndRightReleaseCommitsAsRightMouseUp() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            Drag(slider, 55, 5);
            Raise(slider.Controls[0], "OnMouseLeave", EventArgs.Empty);
            Raise(slider.Controls[0], "OnMouseUp", Mouse(MouseButtons.Left, 55, 5));
            // The leave during the drag is reported, and the later left release produces no
            // MouseUp and leaves the thumb at 0.
            Assert.Equal("MouseEnter:0 MouseDown:0 MouseMoved:25000 MouseLeave:0", Events());
            Assert.Equal(0, slider.GetProperty(PropertyGetSlider.SliderLocationX));

            Drag(slider, 55, 5);
            // A right-button release still commits the dragged position, reported as RightMouseUp.
            Raise(slider.Controls[0], "OnMouseUp", Mouse(MouseButtons.Right, 55, 5));
            Assert.Equal("MouseEnter:0 MouseDown:0 MouseMoved:25000 RightMouseUp:25000", Events());
            Assert.Equal(50, slider.GetProperty(PropertyGetSlider.SliderLocationX));
        }
        #endregion

        #region Hover
        [Fact]
        public void HoverShowsTheHoverImageUntilLeave() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            PictureBox thumb = (PictureBox)slider.Controls[0];
            Raise(thumb, "OnMouseEnter", EventArgs.Empty);
            // The move with no button pressed swaps in the hover image after the enter.
            Raise(thumb, "OnMouseMove", Mouse(MouseButtons.None, 5, 5));
            Assert.Same(_hover, thumb.Image);
            Raise(thumb, "OnMouseLeave", EventArgs.Empty);
            Assert.Same(_normal, thumb.Image);
            Assert.Equal("MouseEnter:0 MouseLeave:0", Events());
        }
        #endregion

        #region SetAndRead
        [Fact]
        public void SetPositionMovesTheThumbAndIgnoresOutOfRangeOrRepeatedValues() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            Assert.Equal(50, slider.GetProperty(PropertyGetSlider.SliderLocationX));
            Assert.Equal(25000, slider.GetPropertyLong(PropertyGetSlider.SliderPositionX));

            // Values below 0 or above 100000 are ignored, leaving the thumb at 50.
            slider.SetProperty(PropertySetSlider.SliderPositionX, -1L);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 100001L);
            Assert.Equal(50, slider.GetProperty(PropertyGetSlider.SliderLocationX));

            // Moving the thumb to 0 directly while SliderPositionX still holds 25000 makes the
            // next set of 25000 a repeat. The test expects that repeat to be ignored, so the thumb
            // stays at 0.
            slider.SetProperty(PropertySetSlider.SliderLocation, 0, 0);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            Assert.Equal(0, slider.GetProperty(PropertyGetSlider.SliderLocationX));
        }

        [Fact]
        public void GetPropertyReadsLocationSizeLimitsAndEdges() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            int[] values = new[] { PropertyGetSlider.LocationX, PropertyGetSlider.LocationY, PropertyGetSlider.Width, PropertyGetSlider.Height,
                PropertyGetSlider.LowLimit, PropertyGetSlider.HighLimit, PropertyGetSlider.EdgeLeft, PropertyGetSlider.EdgeRight,
                PropertyGetSlider.SliderLocationX, PropertyGetSlider.SliderLocationY }.Select(slider.GetProperty).ToArray();
            // EdgeLeft 60 is the control's left 10 plus the thumb location 50, and EdgeRight 80
            // adds the 20-pixel thumb width.
            Assert.Equal(new[] { 10, 5, 220, 20, 0, 200, 60, 80, 50, 0 }, values);
        }

        [Fact]
        public void GetPropertyLongIsZeroUninitializedOrForAZeroLengthRange() {
            // A slider that was never initialized and one with a zero-length range are both
            // expected to read position 0.
            Assert.Equal(0, new SliderButton().GetPropertyLong(PropertyGetSlider.SliderPositionX));
            SliderButton slider = new SliderButton();
            slider.Initialize(TypeSlider.Horizontal, 0, 0, 0, 0, _normal, _hover, _pressed, null);
            Assert.Equal(0, slider.GetPropertyLong(PropertyGetSlider.SliderPositionX));
        }

        [Fact]
        public void InitializeIgnoresANullImageAndASecondCallOnlyReplacesImages() {
            SliderButton slider = new SliderButton();
            // A null normal image makes this call have no effect, leaving the control at 10x10 and
            // position 0.
            slider.Initialize(TypeSlider.Horizontal, 10, 5, 200, 200, null, _hover, _pressed, null);
            Assert.Equal(0, slider.GetPropertyLong(PropertyGetSlider.SliderPositionX));
            Assert.Equal(new Size(10, 10), slider.Size);

            slider.Initialize(TypeSlider.Horizontal, 10, 5, 200, 200, _normal, _hover, _pressed, null);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            // This call differs in every layout argument, yet only the images change. The bounds
            // and the 25000 position stay, and _pressed, given as the normal image, is shown.
            slider.Initialize(TypeSlider.Vertical, 40, 40, 400, 400, _pressed, _hover, _normal, null);
            Assert.Equal(new Size(220, 20), slider.Size);
            Assert.Equal(new Point(10, 5), slider.Location);
            Assert.Equal(25000, slider.GetPropertyLong(PropertyGetSlider.SliderPositionX));
            Assert.Same(_pressed, ((PictureBox)slider.Controls[0]).Image);
        }
        #endregion

        #region TrackArea
        [Fact]
        public void TrackAreaReportsPressReleaseAtThePressPointAndDoubleClick() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            // A press on the track at x = 110 reads as 50000, half the scale, while the events
            // themselves carry position 0.
            Raise(slider, "OnMouseDown", Mouse(MouseButtons.Left, 110, 10));
            Assert.Equal(50000, slider.GetPropertyLong(PropertyGetSlider.MouseDownPositionX));
            Raise(slider, "OnMouseUp", Mouse(MouseButtons.Left, 110, 10));
            Raise(slider, "OnMouseDown", Mouse(MouseButtons.Left, 30, 10));
            // The release is at a different x than the press, and the expected log has no
            // SliderMovingAreaMouseUp for it.
            Raise(slider, "OnMouseUp", Mouse(MouseButtons.Left, 40, 10));
            Raise(slider, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("SliderMovingAreaMouseDown:0 SliderMovingAreaMouseUp:0 SliderMovingAreaMouseDown:0 SliderMovingAreaDoubleClick:0", Events());
        }
        #endregion

        #region Timers
        [Fact]
        public void MoveTimerRepeatsTheLivePositionWhileHeld() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            slider.MoveTimer = true;
            // Drag leaves the button held, so the move timer keeps firing TimerMove with the live
            // 25000.
            Drag(slider, 55, 5);
            // Clearing here drops the drag's own MouseEnter, MouseDown and MouseMoved events, so
            // only timer events are counted.
            _events.Clear();
            Assert.True(PumpUntil(() => _events.Count >= 2));
            Assert.Equal("TimerMove:25000 TimerMove:25000", Events());

            Raise(slider.Controls[0], "OnMouseUp", Mouse(MouseButtons.Left, 55, 5));
            _events.Clear();
            Assert.False(PumpUntil(() => _events.Count > 0));

            // Disposing the control while the thumb is held stops the timer too.
            Drag(slider, 55, 5);
            slider.Dispose();
            _events.Clear();
            Assert.False(PumpUntil(() => _events.Count > 0));
        }

        [Fact]
        public void AnimateTimerAlternatesBlinkAndNormalImagesOnlyWithABlinkImage() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            PictureBox thumb = (PictureBox)slider.Controls[0];
            slider.AnimateTimer = true;
            // Without a blink image the flag does not turn on.
            Assert.False(slider.AnimateTimer);

            Image blink = Square(Color.Yellow);
            slider.SetProperty(PropertySetSlider.AnimationImageUE, blink);
            slider.AnimateTimer = true;
            Assert.True(PumpUntil(() => thumb.Image == blink));
            Assert.True(PumpUntil(() => thumb.Image == _normal));
            Assert.True(PumpUntil(() => thumb.Image == blink));

            slider.AnimateTimer = false;
            // Turning animation off restores the normal image at once.
            Assert.Same(_normal, thumb.Image);

            // A blink image given to Initialize counts too; disposing the control stops the blink.
            SliderButton given = new SliderButton();
            PictureBox givenThumb = (PictureBox)given.Controls[0];
            // The blink image is the last Initialize argument.
            given.Initialize(TypeSlider.Horizontal, 0, 0, 200, 200, _normal, _hover, _pressed, blink);
            given.AnimateTimer = true;
            Assert.True(PumpUntil(() => givenThumb.Image == blink));
            given.Dispose();
            Image shown = givenThumb.Image;
            // After Dispose the shown image is expected to stay unchanged for the whole
            // three-second pump.
            Assert.False(PumpUntil(() => givenThumb.Image != shown));
        }
        #endregion

        #region Layout
        [Fact]
        public void RelayoutKeepsTheThumbStillOnScreen() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            slider.SetProperty(PropertySetSlider.SliderPositionX, 25000L);
            // The three values become the left, the width and the high limit, while the top and
            // the height keep their values.
            slider.SetProperty(PropertySetSlider.LocationSizeLimits, 20, 320, 300);
            Assert.Equal(new Rectangle(20, 5, 320, 20), slider.Bounds);
            Assert.Equal(300, slider.GetProperty(PropertyGetSlider.HighLimit));
            Assert.Equal(60, slider.GetProperty(PropertyGetSlider.EdgeLeft));
            // The thumb moves from 50 to 40 so that its x in the parent stays 10 + 50 = 20 + 40 =
            // 60, which EdgeLeft confirms.
            Assert.Equal(40, slider.GetProperty(PropertyGetSlider.SliderLocationX));
        }

        [Fact]
        public void DisplayModesShowHideTintAndPaintTheSlaveThumbAtItsOffset() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            slider.SetProperty(PropertySetSlider.Invisible);
            Assert.False(slider.Controls[0].Visible);
            slider.SetProperty(PropertySetSlider.Visible);
            Assert.True(slider.Controls[0].Visible);
            // The control starts with a transparent background, and NotTransparent switches it to
            // the system control color.
            Assert.Equal(Color.Transparent, slider.BackColor);
            slider.SetProperty(PropertySetSlider.NotTransparent);
            Assert.Equal(SystemColors.Control, slider.BackColor);
            slider.Tooltip = "volume";
            Assert.Equal("volume", slider.Tooltip);

            slider.SetProperty(PropertySetSlider.SlaveModeOn);
            slider.DeltaValue = 100;
            // OnPaint draws onto a bitmap the size of the control, so pixels can be checked
            // without a screen.
            using (Bitmap canvas = new Bitmap(220, 20)) {
                using (Graphics g = Graphics.FromImage(canvas)) {
                    Raise(slider, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 220, 20)));
                }
                // In slave mode the normal image is painted DeltaValue (100) pixels along,
                // covering x = 110. At x = 10 the thumb control sits at 0, but it is a child
                // control and not drawn by the slider's OnPaint, so that pixel stays transparent.
                Assert.Equal(Color.Blue.ToArgb(), canvas.GetPixel(110, 10).ToArgb());
                Assert.Equal(0, canvas.GetPixel(10, 10).ToArgb());
            }
        }
        #endregion

        #region Events
        [Fact]
        public void DisabledThumbIgnoresTheMouse() {
            SliderButton slider = Place(TypeSlider.Horizontal);
            // With ActionEnabled off, the thumb neither raises events nor moves.
            slider.ActionEnabled = false;
            Drag(slider, 55, 5);
            Raise(slider.Controls[0], "OnMouseUp", Mouse(MouseButtons.Left, 55, 5));
            Assert.Equal("", Events());
            Assert.Equal(0, slider.GetProperty(PropertyGetSlider.SliderLocationX));
        }

        /// <summary>
        /// A form on its own thread that records which thread its handler ran on.
        /// </summary>
        class Listener : Form
        {
            public int ThreadId;

            public void Slider_EventSlider(object sender, MyEventArgs e) {
                ThreadId = Thread.CurrentThread.ManagedThreadId;
            }
        }

        [Fact]
        public void EventsReachEverySubscriberAndCrossThreadControlsThroughInvoke() {
            SliderButton slider = new SliderButton();
            slider.Initialize(TypeSlider.Horizontal, 0, 0, 200, 200, _normal, _hover, _pressed, null);
            // The first subscriber throws. The test expects the exception not to escape Raise and
            // the later subscribers still to run.
            slider.EventSlider += (sender, e) => { throw new InvalidOperationException(); };
            slider.EventSlider += (sender, e) => _events.Add(e);

            Listener listener = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread ui = new Thread(() => {
                listener = new Listener();
                // Reading Handle creates the window on this thread before ready is set, which
                // Invoke needs in order to marshal calls here.
                GC.KeepAlive(listener.Handle);
                ready.Set();
                Application.Run(listener);
            });
            ui.Start();
            ready.WaitOne();
            slider.EventSlider += listener.Slider_EventSlider;

            Raise(slider.Controls[0], "OnMouseEnter", EventArgs.Empty);
            Assert.Equal("MouseEnter:0", Events());
            // The listener's handler must run on its own UI thread, not on the test thread that
            // raised the event.
            Assert.Equal(ui.ManagedThreadId, listener.ThreadId);
            // Closing through Invoke ends Application.Run on the UI thread so that Join returns.
            listener.Invoke(new MethodInvoker(listener.Close));
            ui.Join();
        }
        #endregion
    }
}

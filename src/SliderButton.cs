/*
 * A WinForms slider control whose draggable button is a PictureBox inside a track, with positions
 * reported on a 0..100000 scale. A left press hides the PictureBox and flags a drag, MouseMove
 * updates a pixel offset, and the Paint handler draws the button image at the committed location
 * plus that offset. Mouse-up clamps the offset into the limits, moves the PictureBox there and
 * shows it again. Every state change is reported through EventSlider, and OnMyEvent marshals each
 * subscriber onto its own thread. Two optional WinForms timers add a repeating TimerMove event
 * while the button is held and a two-frame blink animation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SliderControl
{
    public class SliderButton : UserControl
    {
        public delegate void CreateTimerCallback();
        public delegate void DisposeTimerCallback();
        /// <summary>
        /// Blink timer, present only while AnimateTimer is on; it alternates _image4 and _image1
        /// every 600 ms.
        /// </summary>
        Timer _timerAnimation;
        bool _animate;
        /// <summary>
        /// Selects the next blink frame: false shows _image4 next, true shows _image1.
        /// </summary>
        bool animationFrame;

        /// <summary>
        /// Repeat timer created on press when MoveTimer is on, and disposed and nulled on every
        /// mouse-up.
        /// </summary>
        System.Windows.Forms.Timer _timerMove;
        EventTypeSlider _timerMoveType;
        public event MyEventHandler EventSlider;

        /// <summary>
        /// Committed button position inside the control. It is the base for painting during a drag
        /// and for the EdgeLeft and EdgeRight values.
        /// </summary>
        Point _sliderLocation = new Point(0, 0);
        /// <summary>
        /// Point where the track area itself was pressed, compared on release and used by
        /// MouseDownPositionX.
        /// </summary>
        Point _posSm = new Point(0, 0);
        /// <summary>
        /// Set once the pointer is seen inside the button and cleared on MouseLeave. A mouse-up
        /// commits a new position only while it is set.
        /// </summary>
        bool _isSliderMoving;
        bool _moveTimer;
        bool _actionEnabled;
        /// <summary>
        /// Last value accepted by SetProperty(SliderPositionX), used to skip repeats;
        /// CommitNewPosition stores a pixel X here.
        /// </summary>
        long _prevPosX;

        /// <summary>
        /// Static, so each busy flag is shared by every SliderButton instance.
        /// </summary>
        static int interlockedGeneralInt;
        static int interlockedLocation;
        TypeSlider _Type;

        int _xLow;
        int _xHigh;
        /// <summary>
        /// Drag offsets in pixels from the press point; they are zero outside a drag and added to
        /// the button location when painting and reporting.
        /// </summary>
        int _deltaX;
        int _deltaY;

        int _yLow;
        int _yHigh;

        /// <summary>
        /// Press point relative to the PictureBox, the origin for the drag offsets.
        /// </summary>
        Point _mouseDownLocation;
        int bmpWidth;
        int bmpHeight;
        /// <summary>
        /// Slave mode makes Paint draw the button image even when no drag is in progress.
        /// </summary>
        bool _isSlave;
        /// <summary>
        /// True from a left press until any mouse-up; it marks a drag in progress.
        /// </summary>
        bool _isForeground;
        /// <summary>
        /// Image roles: 1 is normal, 2 is hover, 3 is pressed and 4 is the blink frame.
        /// </summary>
        Image _image1;
        Image _image2;
        Image _image3;
        Image _image4;
        ToolTip toolTip1;
        PictureBox _controlButton;
        IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void SetForegroundProperty(bool On) {
            _isForeground = On;
        }

        bool GetForegroundProperty() {
            return _isForeground;
        }

        void InitializeComponent() {
            components = new Container();
            toolTip1 = new ToolTip(components);
            _controlButton = new PictureBox();
            this.SuspendLayout();

            toolTip1.AutoPopDelay = 5000;
            toolTip1.InitialDelay = 100;
            toolTip1.ReshowDelay = 100;

            _controlButton.Location = new Point(0, 0);
            _controlButton.Name = "";
            _controlButton.Size = new Size(10, 10);
            _controlButton.TabIndex = 0;
            _controlButton.TabStop = false;
            _controlButton.Visible = false;
            _controlButton.MouseEnter += new EventHandler(ControlButton_MouseEnter);
            _controlButton.MouseUp += new MouseEventHandler(ControlButton_MouseUp);
            _controlButton.MouseMove += new MouseEventHandler(ControlButton_MouseMove);
            _controlButton.MouseLeave += new EventHandler(ControlButton_MouseLeave);
            _controlButton.MouseDown += new MouseEventHandler(ControlButton_MouseDown);

            this.Controls.Add(_controlButton);
            this.Name = "";
            this.Size = new Size(10, 10);
            this.ResumeLayout(false);
        }


        #region EventHandlerOfTimer
        /// <summary>
        /// Fires every 400 ms while the button is held, reporting the live position including the
        /// current drag offset.
        /// </summary>
        void TimerMove_Tick(object sender, EventArgs e) {
            OnMyEvent(new MyEventArgs(_timerMoveType, _Type == TypeSlider.Horizontal ? GetPropertyLong(PropertyGetSlider.SliderCurrentPositionX) : GetPropertyLong(PropertyGetSlider.SliderCurrentPositionY)));

        }
        #endregion

        #region EventHandlerOfComponents

        /// <summary>
        /// The timer can tick once after AnimateTimer turns false, so the flag is checked on each
        /// tick.
        /// </summary>
        private void TimerAnimation_Tick(object sender, EventArgs e) {
            if (!AnimateTimer) {
                return;
            }
            if (!animationFrame) {
                SetImage(_image4);
                animationFrame = true;
            }
            else {
                SetImage(_image1);
                animationFrame = false;
            }
        }

        void ControlButton_MouseDown(object sender, MouseEventArgs e) {

            if (_actionEnabled == false) {
                return;
            }

            // A middle or right press is ignored during a left drag. When no drag is running, it
            // still starts the repeat timer below but starts no drag.
            if (e.Button != MouseButtons.Left && _isForeground) {
                return;
            }

            // Start the repeat timer before the button check so it runs for any button that gets
            // this far.
            CreateMovingTimer();

            if (e.Button == MouseButtons.Left) {

                SetForegroundProperty(true);

                _mouseDownLocation = new Point(e.X, e.Y);
                _deltaX = 0;
                _deltaY = 0;
                OnMyEvent(new MyEventArgs(EventTypeSlider.MouseDown));

                SetImage(_image3);
                // Hiding the PictureBox hands drawing to the Paint handler, which now runs because
                // _isForeground is true. The image then follows the offset without moving the real
                // control.
                _controlButton.Visible = false;
                Invalidate();
            }
        }

        void ControlButton_MouseUp(object sender, MouseEventArgs e) {
            // Stopped before the ActionEnabled check, so the repeat timer ends on release even
            // when actions were disabled mid-press.
            DisposeMovingTimer();

            if (_actionEnabled == false) {
                return;
            }
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle || e.Button == MouseButtons.Right) {
                SetForegroundProperty(false);

                if (_isSliderMoving) {
                    // The commit must read the offsets before they are zeroed; zeroing first would
                    // drop the drag. Zeroing afterwards keeps Paint and the reported position from
                    // counting the offset twice.
                    CommitNewPosition();
                    _deltaX = 0;
                    _deltaY = 0;

                    OnMyEvent(new MyEventArgs(e.Button == MouseButtons.Right ? EventTypeSlider.RightMouseUp : EventTypeSlider.MouseUp,
                    _Type == TypeSlider.Horizontal ? GetPropertyLong(PropertyGetSlider.SliderCurrentPositionX) : GetPropertyLong(PropertyGetSlider.SliderCurrentPositionY)));
                    Invalidate();
                }
            }
        }

        void ControlButton_MouseEnter(object sender, EventArgs e) {
            if (_actionEnabled == false) {
                return;
            }
            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseEnter));
        }

        void ControlButton_MouseMove(object sender, MouseEventArgs e) {

            if (_actionEnabled == false) {
                return;
            }
            if (_isSliderMoving) {
                if (_isForeground) {
                    if (_Type == TypeSlider.Horizontal) {

                        // The PictureBox stays put during a drag, so the pointer offset from the
                        // press point is the drag distance. For example, a press at 5 and a move
                        // to 37 gives _deltaX 32.
                        _deltaX = e.X - _mouseDownLocation.X;

                        // Inside the limits the raw delta is kept. Outside them ClampDeltaX clamps
                        // it to the nearest limit, so a drag past the end pins at 0 or 100000.
                        if ((_controlButton.Location.X + _deltaX >= _xLow) && (_controlButton.Location.X + _deltaX <= _xHigh)) {
                            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseMoved, GetPropertyLong(PropertyGetSlider.SliderCurrentPositionX)));
                        }
                        else {
                            ClampDeltaX();
                            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseMoved, GetPropertyLong(PropertyGetSlider.SliderCurrentPositionX)));
                        }
                        Invalidate();
                    }
                    else {
                        _deltaY = e.Y - _mouseDownLocation.Y;

                        // Unlike the horizontal test, these bounds are strict. Reaching exactly
                        // _yLow or _yHigh goes through ClampDeltaY, which leaves the delta unchanged
                        // there.
                        if ((_controlButton.Location.Y + _deltaY > _yLow) && (_controlButton.Location.Y + _deltaY < _yHigh)) {
                            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseMoved, GetPropertyLong(PropertyGetSlider.SliderCurrentPositionY)));
                        }
                        else {
                            ClampDeltaY();
                            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseMoved, GetPropertyLong(PropertyGetSlider.SliderCurrentPositionY)));
                        }
                        Invalidate();
                    }
                }
            }
            else {
                // Not yet armed: entering the button area arms it and shows the hover image, or
                // the pressed image if a drag is already flagged.
                if (e.X >= 0 && e.Y >= 0 && e.X <= _controlButton.Width && e.Y <= _controlButton.Height) {
                    _isSliderMoving = true;
                    if (_isForeground) {
                        SetImage(_image3);
                    }
                    else {
                        SetImage(_image2);
                    }
                }
            }
        }

        void ControlButton_MouseLeave(object sender, EventArgs e) {

            if (_actionEnabled == false) {
                return;
            }

            // Disarms the button, so a later mouse-up commits nothing until the pointer re-enters.
            _isSliderMoving = false;
            SetImage(_image1);
            OnMyEvent(new MyEventArgs(EventTypeSlider.MouseLeave));
        }
        #endregion

        #region EventsDisclosure

        void UserControl_DoubleClick(object sender, EventArgs e) {
            OnMyEvent(new MyEventArgs(EventTypeSlider.SliderMovingAreaDoubleClick));
        }

        void UserControl_MouseDown(object sender, MouseEventArgs e) {
            _posSm = new Point(e.X, e.Y);
            OnMyEvent(new MyEventArgs(EventTypeSlider.SliderMovingAreaMouseDown));
        }

        /// <summary>
        /// Reported only when release and press share the exact point, that is, a click without
        /// movement on the track.
        /// </summary>
        void UserControl_MouseUp(object sender, MouseEventArgs e) {
            if (_posSm.X == e.X && _posSm.Y == e.Y) {
                OnMyEvent(new MyEventArgs(EventTypeSlider.SliderMovingAreaMouseUp));
            }
        }

        protected virtual void OnMyEvent(MyEventArgs e) {
            // Copying the delegate first keeps the null check and the loop on the same subscriber
            // list.
            MyEventHandler handler = EventSlider;
            if (handler != null) {
                // Each subscriber is called alone. One that is an ISynchronizeInvoke needing
                // marshalling is invoked synchronously on its own thread. An exception from any
                // handler is swallowed, so the rest still run.
                foreach (var @delegate in handler.GetInvocationList()) {
                    var myEvent = (MyEventHandler)@delegate;
                    var syncInvoke = myEvent.Target as System.ComponentModel.ISynchronizeInvoke;

                    try {
                        if (syncInvoke != null && syncInvoke.InvokeRequired) {
                            syncInvoke.Invoke(myEvent, new object[] { this, e });
                        }
                        else {
                            myEvent(this, e);
                        }
                    }
                    catch {
                    }
                }
            }
        }
        #endregion

        #region PropertiesExposure

        public bool ActionEnabled {
            get { return _actionEnabled; }
            set { _actionEnabled = value; }
        }

        /// <summary>
        /// Setting it also fixes the repeat timer's event kind to TimerMove, so the property must
        /// be set before a press for ticks to carry that kind.
        /// </summary>
        public bool MoveTimer {
            get { return _moveTimer; }
            set {
                _moveTimer = value;
                _timerMoveType = EventTypeSlider.TimerMove;
            }
        }

        public bool AnimateTimer {
            get {
                return _animate;
            }
            set {
                _animate = value;
                // Without a blink frame the animation is forced off, and the off path disposes any
                // timer and restores _image1.
                if (_image4 == null) {
                    _animate = false;
                }
                if (_animate) {
                    CreateAnimationButtonTimer();
                }
                else {
                    DisposeAnimationButtonTimer();
                }
            }
        }

        public long PreviousPositionX {
            get { return _prevPosX; }
            set { _prevPosX = value; }
        }

        public void Initialize(TypeSlider type, int locationX, int locationY, int width, int height, Image image1, Image image2, Image image3, Image image4) {
            // With no first image nothing happens, not even the layout.
            if (image1 == null) {
                return;
            }
            // Layout runs once only, while the type is still None. Later calls only replace the
            // images.
            if (!IsInitialized()) {
                _Type = type;
                SetProperty(PropertySetSlider.Location, locationX, locationY);
                // The control is the travel length plus one button along the slider axis. For
                // example, horizontal with width 200 and a 20x10 image gives a 220x10 control and
                // X limits 0..200, so the button's left edge moves over 0..200.
                SetProperty(PropertySetSlider.Size, _Type == TypeSlider.Horizontal ? width + image1.Width : image1.Width, _Type == TypeSlider.Horizontal ? image1.Height : height + image1.Height);
                SetProperty(_Type == TypeSlider.Horizontal ? PropertySetSlider.XLimits : PropertySetSlider.YLimits, 0, _Type == TypeSlider.Horizontal ? width : height);
                SetProperty(PropertySetSlider.Visible);
                // SetProperty(Visible) shows only the PictureBox; this line shows the control
                // itself.
                this.Visible = true;
                SetProperty(PropertySetSlider.Transparent);
            }

            Image[] images ={ image1, image2, image3, image4 };

            Initialize(images);
        }

        public string Tooltip {
            get { return toolTip1.GetToolTip(_controlButton); }
            set { toolTip1.SetToolTip(_controlButton, value); }
        }

        public void SetProperty(PropertySetSlider property) {
            switch (property) {
                // Visible and Invisible act on the button PictureBox, not on the whole control.
                case PropertySetSlider.Visible:
                    _controlButton.Visible = true;
                    break;

                case PropertySetSlider.Invisible:
                    _controlButton.Visible = false;
                    break;

                case PropertySetSlider.Transparent:
                    this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
                    this.BackColor = System.Drawing.Color.Transparent;
                    break;

                case PropertySetSlider.NotTransparent:
                    this.SetStyle(ControlStyles.UserPaint, true);
                    this.BackColor = SystemColors.Control;
                    break;

                case PropertySetSlider.SlaveModeOn:
                    _isSlave = true;
                    break;

                case PropertySetSlider.SlaveModeOff:
                    _isSlave = false;
                    break;

                default:
                    break;
            }
        }

        public void SetProperty(PropertySetSlider property, long p1) {
            switch (property) {
                case PropertySetSlider.SliderPositionX:
                    // Values outside 0..100000 and a repeat of the last accepted value leave the
                    // button where it is.
                    if (p1 < 0 || p1 > 100000) {
                        return;
                    }
                    if (p1 != _prevPosX) {
                        _prevPosX = p1;
                    }
                    else {
                        return;
                    }
                    // Scales to pixels with long arithmetic. For example, limits 0..200 and p1
                    // 25000 give 200 * 25000 / 100000 = 50.
                    long xnew = (_xHigh - _xLow) * p1 / 100000;

                    SetProperty(PropertySetSlider.SliderLocation, (int)xnew, GetProperty(PropertyGetSlider.SliderLocationY));

                    break;

                case PropertySetSlider.SliderPositionY:
                    if (p1 < 0 || p1 > 100000) {
                        return;
                    }

                    // Same scaling as X, but with no repeat check, so every call moves the button
                    // and forces a repaint.
                    long ynew = (_yHigh - _yLow) * p1 / 100000;
                    SetProperty(PropertySetSlider.SliderLocation, GetProperty(PropertyGetSlider.SliderLocationX), (int)ynew);
                    this.Invalidate();
                    break;
            }
        }

        public void SetProperty(PropertySetSlider property, int p1, int p2) {
            switch (property) {
                case PropertySetSlider.Location:
                    this.Location = new Point(p1, p2);
                    // Moving the control also raises it above its siblings.
                    this.BringToFront();
                    this.Invalidate();
                    break;

                case PropertySetSlider.Size:
                    this.Size = new Size(p1, p2);
                    break;

                case PropertySetSlider.XLimits:
                    _xLow = p1;
                    _xHigh = p2;
                    break;

                case PropertySetSlider.YLimits:
                    _yLow = p1;
                    _yHigh = p2;
                    break;

                case PropertySetSlider.SliderLocation:
                    // The stored location is read back from the PictureBox rather than taken from
                    // p1 and p2. If SetControlLocation skipped the move, the drawing base still
                    // matches where the button really is.
                    SetControlLocation(p1, p2);
                    _sliderLocation.X = _controlButton.Location.X;
                    _sliderLocation.Y = _controlButton.Location.Y;
                    break;

                case PropertySetSlider.Visible:
                case PropertySetSlider.Invisible:
                case PropertySetSlider.Transparent:
                case PropertySetSlider.NotTransparent:
                    SetProperty(property);
                    break;

                default:
                    break;
            }
        }

        public void SetProperty(PropertySetSlider property, int p1, int p2, int p3) {
            if (property == PropertySetSlider.LocationSizeLimits) {
                // Computed before the move so the button keeps its place on the parent. For
                // example, the control at 100 and the button at 30 give a left edge of 130. A new
                // p1 of 80 gives deltaX 50, and 80 + 50 = 130.
                int deltaX = GetProperty(PropertyGetSlider.EdgeLeft) - p1;               
                SetProperty(PropertySetSlider.Location, p1, GetProperty(PropertyGetSlider.LocationY));
                SetProperty(PropertySetSlider.Size, p2, GetProperty(PropertyGetSlider.Height));
                // The travel restarts at 0 and ends at p3, on whichever axis this slider uses.
                SetProperty(_Type == TypeSlider.Horizontal ? PropertySetSlider.XLimits : PropertySetSlider.YLimits, 0, p3);
                SetProperty(PropertySetSlider.SliderLocation, deltaX, _controlButton.Location.Y);
            }
        }

        public void SetProperty(PropertySetSlider property, object objParameter) {
            if (property == PropertySetSlider.AnimationImageUE) {
                // Stored as the blink frame, like a fourth image given to Initialize. One must be
                // set before AnimateTimer = true, or the animation stays off.
                _image4 = (Image)objParameter;
            }
        }

        public int GetProperty(PropertyGetSlider property) {
            switch (property) {
                case PropertyGetSlider.LocationX:
                    return this.Location.X;
                case PropertyGetSlider.LocationY:
                    return this.Location.Y;


                case PropertyGetSlider.Width:
                    return this.Size.Width;
                case PropertyGetSlider.Height:
                    return this.Size.Height;


                case PropertyGetSlider.LowLimit:
                    // Both limit values are the X limits, whatever the slider type.
                    return _xLow;
                case PropertyGetSlider.HighLimit:
                    return _xHigh;


                case PropertyGetSlider.EdgeRight:
                    // Parent coordinates of the button edges, from the committed location plus the
                    // control's own X.
                    return this.Location.X + _sliderLocation.X + bmpWidth;
                case PropertyGetSlider.EdgeLeft:
                    return this.Location.X + _sliderLocation.X;


                case PropertyGetSlider.SliderLocationX:
                    return _controlButton.Location.X;
                case PropertyGetSlider.SliderLocationY:
                    return _controlButton.Location.Y;



                default:
                    return 0;
            }
        }

        public long GetPropertyLong(PropertyGetSlider property) {

            // A None type or a zero-length range returns 0 before any division by the range.
            switch (_Type) {
                case TypeSlider.Horizontal:
                    if (_xHigh - _xLow == 0) {
                        return 0;
                    }
                    break;
                case TypeSlider.Vertical:
                    if (_yHigh - _yLow == 0) {
                        return 0;
                    }
                    break;
                default:
                    return 0;
            }

            switch (property) {
                case PropertyGetSlider.SliderPositionX:
                    // Pixels to the 0..100000 scale. For example, X 50 with limits 0..200 gives 50
                    // * 100000 / 200 = 25000.
                    return _controlButton.Location.X * 100000 / (_xHigh - _xLow);
                case PropertyGetSlider.SliderPositionY:
                    return _controlButton.Location.Y * 100000 / (_yHigh - _yLow);

                case PropertyGetSlider.SliderCurrentPositionX:

                    // Includes the live drag offset, so it tracks the pointer before the commit.
                    return (_controlButton.Location.X + _deltaX) * 100000 / (_xHigh - _xLow);

                case PropertyGetSlider.SliderCurrentPositionY:

                    return (_controlButton.Location.Y + _deltaY) * 100000 / (_yHigh - _yLow);

                case PropertyGetSlider.MouseDownPositionX:

                    // Takes the track press point minus half a button width, the position that
                    // would centre the button on the click. For example, a press at 110 with a
                    // 20-pixel button and a 200 range gives 100 * 100000 / 200 = 50000.
                    return (_posSm.X - (bmpWidth / 2)) * 100000 / (_xHigh - _xLow);
                    
                default:
                    return 0;
            }
        }

        public int DeltaValue {
            get { return _deltaX; }
            // Shifts the painted button without committing it; it is visible only when Paint
            // draws, in slave mode or during a drag.
            set {
                _deltaX = value;
                this.Invalidate();
            }
        }

        #endregion

        public SliderButton() {
            InitializeComponent();
            // Starting as None lets the first public Initialize apply the layout.
            SetProperty(TypeSlider.None);
            _sliderLocation.X = _controlButton.Location.X;
            _sliderLocation.Y = _controlButton.Location.Y;

            this.MouseDown += new MouseEventHandler(UserControl_MouseDown);
            this.MouseUp += new MouseEventHandler(UserControl_MouseUp);
            this.DoubleClick += new EventHandler(UserControl_DoubleClick);
            _actionEnabled = true;
            this.Paint += new PaintEventHandler(SliderButton_Paint);
            _image4 = null;
        }

        void SliderButton_Paint(object sender, PaintEventArgs e) {
            // Otherwise the visible PictureBox shows itself and the control paints nothing extra.
            if (_isSlave || _isForeground) {
                DrawControlButton(e.Graphics);
            }
        }

        void DrawControlButton(Graphics g) {
            // Drawn at the committed location plus the drag offset, at the PictureBox's size,
            // using whatever image the PictureBox currently holds.
            Rectangle destRect = new Rectangle(_sliderLocation.X + _deltaX, _sliderLocation.Y + _deltaY, _controlButton.Width, _controlButton.Height);
            Rectangle sourceRect = new Rectangle(0, 0, _controlButton.Width, _controlButton.Height);
            g.DrawImage(_controlButton.Image, destRect, sourceRect, GraphicsUnit.Pixel);
        }

        void Initialize(Image[] bmpMain) {
            // A null fourth image keeps the blink image set through SetProperty(AnimationImageUE).
            if (bmpMain.Length != 4) {
                return;
            }
            if (bmpMain[0] == null) {
                return;
            }
            // The first image fixes the button size used for the PictureBox, the edges and
            // MouseDownPositionX.
            bmpWidth = bmpMain[0].Width;
            bmpHeight = bmpMain[0].Height;
            _image1 = bmpMain[0];
            _image2 = bmpMain[1];
            _image3 = bmpMain[2];
            _image4 = bmpMain[3] ?? _image4;
            SetImage(_image1);
            _controlButton.Size = new Size(bmpWidth, bmpHeight);

        }

        TypeSlider GetSliderType() {
            return _Type;
        }

        void SetProperty(TypeSlider type) {
            _Type = type;
        }

        bool IsInitialized() {
            return GetSliderType() != TypeSlider.None;
        }
        
        void SetImage(Image animatedImage) {
            // If another call holds the flag, this image change is skipped rather than waited for.
            if (System.Threading.Interlocked.Exchange(ref interlockedGeneralInt, 1) == 0) {
                _controlButton.Image = animatedImage;
                System.Threading.Interlocked.Exchange(ref interlockedGeneralInt, 0);
            }
        }

        void SetControlLocation(int x, int y) {
            // Same skip-if-busy pattern with its own flag; a skipped call leaves the PictureBox
            // where it was.
            if (System.Threading.Interlocked.Exchange(ref interlockedLocation, 1) == 0) {
                _controlButton.Location = new Point(x, y);
                System.Threading.Interlocked.Exchange(ref interlockedLocation, 0);
            }
        }

        void CommitNewPosition() {
            int newX;

            if (_Type == TypeSlider.Horizontal) {
                // Clamped to the limits. For example, location 190 plus offset 30 with _xHigh 200
                // gives 220, stored as 200.
                newX = _controlButton.Location.X + _deltaX;
                if (newX < _xLow) {
                    newX = _xLow;
                }
                if (newX > _xHigh) {
                    newX = _xHigh;
                }

                _sliderLocation.X = newX;
                _prevPosX = newX;
                SetControlLocation(newX, _controlButton.Location.Y);
            }

            else {
                int newY = _controlButton.Location.Y + _deltaY;
                if (newY < _yLow) {
                    newY = _yLow;
                }
                if (newY > _yHigh) {
                    newY = _yHigh;
                }

                _sliderLocation.Y = newY;
                SetControlLocation(_controlButton.Location.X, newY);
            }
            // Showing the PictureBox with the hover image ends the painted drag image, since
            // _isForeground is already false here.
            SetImage(_image2);
            _controlButton.Visible = true;
        }

        void ClampDeltaX() {
            int newX = _controlButton.Location.X + _deltaX;

            // Rewrites the offset so that location plus offset lands on the crossed limit. For
            // example, location 50 and offset -70 with _xLow 0 give _deltaX -50.
            if (newX < _xLow) {
                _deltaX = _xLow - _controlButton.Location.X;
            }
            if (newX > _xHigh) {
                _deltaX = _xHigh - _controlButton.Location.X;
            }
        }

        void ClampDeltaY() {
            int newY = _controlButton.Location.Y + _deltaY;

            if (newY < _yLow) {
                _deltaY = _yLow - _controlButton.Location.Y;
            }
            if (newY > _yHigh) {
                _deltaY = _yHigh - _controlButton.Location.Y;
            }
        }

        #region TimersTreatment
        void CreateMovingTimer() {
            // Timer work is done on the control's thread; a call from another thread is queued
            // there with BeginInvoke.
            if (InvokeRequired) {
                this.BeginInvoke(new CreateTimerCallback(CreateMovingTimer));
                return;
            }
            if (_moveTimer == false) {
                return;
            }
            if (_timerMove == null) {
                // Created lazily and owned by components, so it is disposed along with the
                // control. Since mouse-up disposes and nulls it, each press normally creates a new
                // one.
                _timerMove = new System.Windows.Forms.Timer(components);
                _timerMove.Interval = 400;
                _timerMove.Tick += new EventHandler(TimerMove_Tick);
            }
            _timerMove.Start();
        }

        void DisposeMovingTimer() {
            if (InvokeRequired) {
                this.BeginInvoke(new DisposeTimerCallback(DisposeMovingTimer));
                return;
            }
            if (_timerMove != null) {
                _timerMove.Stop();
                _timerMove.Dispose();
                _timerMove = null;
            }
        }

        void CreateAnimationButtonTimer() {
            // Checked before marshalling, so an off request never queues a creation.
            if (_animate == false) {
                return;
            }

            if (InvokeRequired) {
                this.BeginInvoke(new CreateTimerCallback(CreateAnimationButtonTimer));
                return;
            }
            if (_timerAnimation == null) {
                _timerAnimation = new Timer(components);
                _timerAnimation.Interval = 600;
                _timerAnimation.Tick += new EventHandler(TimerAnimation_Tick);

                // The frame resets only when a new timer is made, so the first tick shows _image4.
                animationFrame = false;
            }
            _timerAnimation.Start();
        }

        void DisposeAnimationButtonTimer() {

            if (InvokeRequired) {
                this.BeginInvoke(new DisposeTimerCallback(DisposeAnimationButtonTimer));
                return;
            }
            if (_timerAnimation != null) {
                _timerAnimation.Stop();
                _timerAnimation.Dispose();
                _timerAnimation = null;
            }

            // Restores the normal image even when no timer existed.
            SetImage(_image1);
        }

        #endregion

    }
}

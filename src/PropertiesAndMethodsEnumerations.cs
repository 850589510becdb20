/*
 * Selector enums for the SliderButton API. One picks which value GetProperty or GetPropertyLong
 * reads, one picks which setting a SetProperty overload changes, one is the orientation, and one
 * is the event kind carried by MyEventArgs.
 */
namespace SliderControl
{
    /// <summary>
    /// Values the GetProperty and GetPropertyLong switches do not handle return 0.
    /// </summary>
    public enum PropertyGetSlider
    {
        None,
        LocationX,
        LocationY,
        Width,
        Height,
        LowLimit,
        HighLimit,
        EdgeRight,
        EdgeLeft,
        SliderLocationX,
        SliderLocationY,
        SliderPositionX,
        SliderPositionY,
        SliderCurrentPositionX,
        SliderCurrentPositionY,
        MouseDownPositionX
    }

    public enum PropertySetSlider
    {
        Location,
        Size,
        XLimits,
        YLimits,
        Visible,
        Invisible,
        Transparent,
        NotTransparent,
        LocationSizeLimits,
        SliderLocation,
        SlaveModeOn,
        SlaveModeOff,
        SliderPositionX,
        SliderPositionY,
        AnimationImageUE
    }
    /// <summary>
    /// None marks a SliderButton that Initialize has not yet laid out.
    /// </summary>
    public enum TypeSlider
    {
        None,
        Horizontal,
        Vertical
    }
    /// <summary>
    /// Some kinds are raised with a position on the 0..100000 scale and others with none.
    /// </summary>
    public enum EventTypeSlider
    {
        None,
        MouseDown,
        MouseUp,
        MouseMoved,
        MouseEnter,
        MouseLeave,
        SliderMovingAreaMouseDown,
        SliderMovingAreaMouseUp,
        SliderMovingAreaDoubleClick,
        RightMouseUp,
        TimerMove
    }
}

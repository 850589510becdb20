/*
 * Delegate signature for the slider events raised with a MyEventArgs payload.
 */
namespace SliderControl
{
    public delegate void MyEventHandler(object sender, MyEventArgs e);
}

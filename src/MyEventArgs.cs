using System;

namespace SliderControl
{
    /// <summary>
    /// Arguments of EventSlider: the kind of event and, where it has one, the position on the
    /// 0..100000 scale.
    /// </summary>
    public class MyEventArgs : EventArgs
    {
        public MyEventArgs(EventTypeSlider eventType) {
            EventType = eventType;
        }

        public MyEventArgs(EventTypeSlider eventType, long position) {
            EventType = eventType;
            Position = position;
        }

        public EventTypeSlider EventType { get; }

        public long Position { get; }
    }
}

using System;
using System.ComponentModel;
using Caldaza.Common;

namespace Xeml.Document
{
    /// <summary>
    /// Something that happens in a story at a time point; what happens is told by its
    /// annotations.
    /// </summary>
    public class Event : XemlAnnotatableObject, ITimeObject
    {
        private TimeSpan _timePoint;

        public EventCollection Collection { get; set; }

        public TimeSpan TimePoint
        {
            get { return _timePoint; }
            set
            {
                TimeSpan oldVal = _timePoint;
                _timePoint = value;
                if (oldVal != _timePoint && TimePointHasChanged != null)
                    TimePointHasChanged(this, new PropertyHasChangedEventArgs<TimeSpan>(oldVal, _timePoint));
            }
        }

        /// <summary>
        /// Raised only when the time point differs from the old one.
        /// </summary>
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> TimePointHasChanged;
    }
}

using System;
using Caldaza.Common;

namespace Xeml.Document
{
    /// <summary>
    /// A branch of a story from a time point on. Up to that time point it has the values of its
    /// parent story; its own values override them.
    /// </summary>
    public class StorySplit : StoryBase, ITimeObject
    {
        private TimeSpan _timePoint;

        /// <summary>
        /// The time of the parent story at which the split begins.
        /// </summary>
        public TimeSpan TimePoint
        {
            get { return _timePoint; }
            set
            {
                TimeSpan oldVal = _timePoint;
                _timePoint = value;
                if (oldVal != _timePoint)
                {
                    if (TimePointHasChanged != null)
                        TimePointHasChanged(this, new PropertyHasChangedEventArgs<TimeSpan>(oldVal, _timePoint));
                    OnPropertyChanged("TimePoint");
                }
            }
        }

        /// <summary>
        /// Raised only when the time point differs from the old one, before PropertyChanged.
        /// </summary>
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> TimePointHasChanged;

        public override string ToString()
        {
            return _label;
        }
    }
}

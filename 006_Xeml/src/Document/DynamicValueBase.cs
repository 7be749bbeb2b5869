using System;

namespace Xeml.Document
{
    /// <summary>
    /// A value of a variable that takes effect at a time point of its story.
    /// </summary>
    public abstract class DynamicValueBase : ValueBase
    {
        protected TimeSpan _time;

        /// <summary>
        /// The time from the start of the story at which the value takes effect.
        /// </summary>
        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        public DynamicValueBase()
        {
        }

        /// <summary>
        /// Copies context, unit and time.
        /// </summary>
        public DynamicValueBase(DynamicValueBase dvb)
            : base(dvb)
        {
            _time = dvb.Time;
        }
    }
}

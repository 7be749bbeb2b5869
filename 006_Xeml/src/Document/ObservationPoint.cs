using System;
using Xeml.Document.CoreObjects;
using Xeml.Document;
using System.Diagnostics;
using Caldaza.Common;
using System.ComponentModel;

namespace Xeml.Document 
{
    /// <summary>
    /// Contains Observation information.
    /// </summary>
    public class ObservationPoint 
        :  XemlAnnotatableObject , INotifyPropertyChanged, ITimeObject 
    {
        private int _id;
        
        /// <summary>
        /// The time point for this observation.
        /// </summary>
        private TimeSpan _timePoint;
        
        /// <summary>
        /// The observations that are collected at this time point.
        /// </summary>
        private ObservationCollection _observations;
        /// <summary>
        /// The ObservationPointCollection that contains this 
        /// ObservationPoint instance.
        /// </summary>
        private ObservationPointCollection _collection;

        /// <summary>
        /// Gets the ObservationCollection that contains
        /// Observations associated with this time point.
        /// </summary>
        public ObservationCollection Observations
        {
            get
            {
                return _observations;
            }
        }

        /// <summary>
        /// Gets the total duration associeted with this timepoint.
        /// This is the sum of all observation durations.
        /// </summary>
        public TimeSpan Duration
        {
            get 
            {
                // An empty observation collection yields TimeSpan.Zero. The sum is recomputed on
                // every read and never cached.
                TimeSpan duration = TimeSpan.Zero;
                foreach (var obs in _observations)
                {
                    // For example, observations of 10 and 20 minutes give a duration of 00:30:00.
                    // A total beyond TimeSpan.MaxValue throws OverflowException.
                    duration += obs.Duration;
                }
                return duration; 
            }
        }

        /// <summary>
        /// Gets the ObservationPointCollection that contains
        /// this ObservationPoint.
        /// </summary>
        public ObservationPointCollection Collection
        {
            get
            {
                return _collection;
            }
            // This is settable only inside this assembly and raises no PropertyChanged.
            internal set
            {
                if (value != _collection)
                {
                    _collection = value;
                }
            }
        }

        /// <summary>
        /// Constructor method for an ObservationPoint.
        /// </summary>
        public ObservationPoint()
        {
            //Observations instance
            _observations = new ObservationCollection(this);
            // Forwards any change to the observation list as PropertyChanged("Observations"). No
            // separate notification is raised for Duration, so listeners re-read Duration when
            // Observations changes.
            _observations.CollectionChanged += OnObservationsChanged;
        }

        /// <summary>
        /// Notifies the ObservationCollection has changed.
        /// </summary>
        /// <param name="sender">Sending object.</param>
        /// <param name="e">Standard .Net event arguments.</param>
        private void OnObservationsChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("Observations");
        }

        /// <summary>
        /// The unique ID of this observation.  The
        /// ID referes to the ObservationPoint in the database.
        /// Note that no xemldb observation point will have the value of 0
        /// In this application it is used for extended minimum
        /// interval time binning, when no gap is detected.
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Notifies only on a real change, so assigning the current id is silent.
                if (_id != value)
                {
                    _id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Provides the string representation of this class.
        /// </summary>
        /// <returns>The human readable form of this class.</returns>
        public override string ToString()
        {
            // For example, Id 5 at a time point of two hours gives "5@02:00:00".
            return this._id.ToString() + "@" + this._timePoint.ToString();
        }

        /// <summary>
        /// Provides the time point for the ObservationPoint.
        /// Should correspond to a TimeGoverningUnit, but this is not enforced.
        /// </summary>
        /// <value>A TimeSpan value that provides the time point for the 
        /// ObservationPoint instance.</value>
        public TimeSpan TimePoint
        {
            get
            {   
                return this._timePoint;
            }
            set
            {  
                // The old value is captured before assignment so TimePointHasChanged can report
                // both values.
                TimeSpan oldVal = this._timePoint;

                this._timePoint = value;

                Debug.WriteLine("ObservationPoint: TimpointChanged 1 ");

                // Assigning an equal time point raises neither event.
                if (oldVal != this._timePoint)
                {
                    Debug.WriteLine("ObservationPoint: TimpointChanged old=" + oldVal.ToString() + " new=" + this._timePoint.ToString());
                    // TimePointHasChanged always fires before PropertyChanged.
                    OnTimePointChanged(oldVal, this._timePoint);
                    OnPropertyChanged("TimePoint");
                }

            }
        }

        /// <summary>
        /// Carries the previous and the new time point. It is raised only when the value differs.
        /// </summary>
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> TimePointHasChanged;
        protected virtual void OnTimePointChanged(TimeSpan oldVal, TimeSpan newVal)
        {
            // Without subscribers the change is not reported.
            if (TimePointHasChanged != null)
            { 
                TimePointHasChanged(this, new PropertyHasChangedEventArgs<TimeSpan>(oldVal, newVal));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}

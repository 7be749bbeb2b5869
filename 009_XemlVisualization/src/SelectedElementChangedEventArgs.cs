namespace Xeml.Visualization
{
    using System;

    /// <summary>
    /// A story board contains some elements which is derived from VisualTimeElement class,
    /// i.e. story lines, events, switch points, triggers, etc. Selecting each elements
    /// is possible by some events. also the story board fires an event whenever the user
    /// changes the current selection. this event contains an instance of this class to
    /// specify which type of elements has been selected.
    /// </summary>
    public class SelectedElementChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and never changed afterwards, so one instance can be passed
        /// to several handlers.
        /// </summary>
        VisualTimeElement _mostTopSelectedElement;
        bool _selectedStoryChanged;
        bool _selectedObPointChanged;
        bool _selectedEventChanged;
        bool _selectedSwitchPointChanged;

        /// <summary>
        /// Indicates whether the current selected element is a story line
        /// </summary>
        public bool SelectedStoryChanged
        {
            get
            {
                return _selectedStoryChanged;
            }
        }

        /// <summary>
        /// Indicates whether the current selected element is an observation point
        /// </summary>
        public bool SelectedObservationPointChanged
        {
            get { return _selectedObPointChanged; }
        }

        /// <summary>
        /// Indicates whether the current selected element is an event
        /// </summary>
        public bool SelectedEventChanged
        {
            get { return _selectedEventChanged; }
        }

        /// <summary>
        /// Indicates whether the current selected element is a switch point
        /// </summary>
        public bool SelectedSwitchPointChanged
        {
            get { return _selectedSwitchPointChanged; }
        }

        /// <summary>
        /// The selected element located in the top of mutiple selected elements if any
        /// </summary>
        public VisualTimeElement MostTopSelectedElement
        {
            get { return _mostTopSelectedElement; }
        }

        /// <summary>
        /// Creates an instance with the specified args
        /// </summary>
        /// <param name="vde">the selected element most top (if any)</param>
        /// <param name="storyChanged">indicates selection of a story line</param>
        /// <param name="obPointChanged">indicates selection of an observation point</param>
        /// <param name="eventChanged">indicates selection of an event</param>
        /// <param name="switchChanged">indicates selection of a switch point</param>
        public SelectedElementChangedEventArgs(
            VisualTimeElement vde,
            bool storyChanged, 
            bool obPointChanged,
            bool eventChanged,
            bool switchChanged)
        {
            // The four flags are stored as given and are independent. Several may be true at once,
            // and nothing here checks them against the type of vde.
            _selectedStoryChanged = storyChanged;
            _selectedObPointChanged = obPointChanged;
            _selectedEventChanged = eventChanged;
            _selectedSwitchPointChanged = switchChanged;

            // vde is stored without a null check, so handlers must allow MostTopSelectedElement to
            // be null.
            _mostTopSelectedElement = vde;
        }
    }
}

using System;
using Caldaza.Common;

namespace Xeml.Document
{
    /// <summary>
    /// A document object placed at a time point of its story.
    /// </summary>
    public interface ITimeObject
    {
        TimeSpan TimePoint { get; set; }

        /// <summary>
        /// Raised when TimePoint changes, with the old and the new time.
        /// </summary>
        event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> TimePointHasChanged;
    }
}

namespace Xeml.Visualization
{
    /// <summary>
    /// A timeline can be customized to show certain elements with different
    /// resolutions, i.e. show events with 100 ms resolution and fluents only in
    /// each switch point in sceed. 
    /// <para>In case of changing the resolution of of an element changes as a result
    /// of zooming operation, an object of ResolutionEventArgs can be used to handle
    /// the event</para>
    /// </summary>
    public class ResolutionEventArgs : Caldaza.Common.PropertyHasChangedEventArgs<long>
    {
        /// <summary>
        /// Creates an instance of ResolutionEventArgs class.
        /// </summary>
        /// <param name="oldRes">old resolution</param>
        /// <param name="newRes">new resolution</param>
        public ResolutionEventArgs(long oldRes, long newRes)
            : base(oldRes, newRes)
        {
        }
    }
}

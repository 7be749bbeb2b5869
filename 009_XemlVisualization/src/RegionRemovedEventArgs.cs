/*
 * Carries the region just taken out of a TimeRegionList, for handlers of its RegionRemoved event.
 */
using System;

namespace Xeml.Visualization
{
    public class RegionRemovedEventArgs : EventArgs
    {
        TimeRegion tr;

        public TimeRegion TimeRegion
        {
            get { return tr; }
        }

        public RegionRemovedEventArgs(TimeRegion tr)
        {
            this.tr = tr;
        }
    }
}

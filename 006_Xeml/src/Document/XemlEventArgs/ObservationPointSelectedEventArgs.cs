/*
 * Carries the selected observation point to handlers of a selection event.
 */
using System;

namespace Xeml.Document.XemlEventArgs
{
    public class ObservationPointSelectedEventArgs : EventArgs
    {
        public ObservationPoint ObservationPoint { get; private set; }

        public ObservationPointSelectedEventArgs(ObservationPoint ob)
        {
            this.ObservationPoint = ob;
        }
    }
}

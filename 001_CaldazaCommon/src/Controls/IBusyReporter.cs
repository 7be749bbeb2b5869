/*
 * Events raised when background work starts, with BusyEventArgs, and when it ends.
 */
using System;

namespace Caldaza.Common.Controls
{
    public interface IBusyReporter
    {
        event EventHandler<BusyEventArgs> BackgroundWorkStarted;

        event EventHandler BackgroundWorkEnded;
    }
}

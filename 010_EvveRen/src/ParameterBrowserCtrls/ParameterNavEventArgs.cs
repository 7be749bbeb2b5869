/*
 * Carries a target string to handlers of a parameter navigation event.
 */
using System;

namespace EvveRen.ParameterBrowserCtrls
{   
    public class ParameterNavEventArgs:EventArgs
    {
        public string Target { get; private set; }
        public ParameterNavEventArgs(string target) { Target = target; }
    }
}

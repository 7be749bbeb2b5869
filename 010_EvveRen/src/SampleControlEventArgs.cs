using System;
using System.Windows.Forms;

using Gardatra.applib;
using Gardatra.DynaFuncLib;


namespace EvveRen
{
    /// <summary>
    /// Event data that hands the SsC_SampleCtrl passed to the constructor on to event handlers.
    /// </summary>
    public class SampleControlEventArgs : EventArgs
    {
        // ==========
        // Properties
        // ==========
        private SsC_SampleCtrl control;
        /// <summary>
        /// Gets the Control property.
        /// </summary>
        /// <value>Control</value>
        public SsC_SampleCtrl Control
        {
            get
            {
                return control;
            }
        }

        // ==========
        // Constructors
        // ==========
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleControlEventArgs"/> class.
        /// </summary>
        /// <param name="c">Specifies a <see cref="SsC_SampleCtrl"/>- Object.</param>
        public SampleControlEventArgs(SsC_SampleCtrl c)
        {
            // The reference is stored as given, so a null argument makes Control return null.
            control = c;
        }
    }


}

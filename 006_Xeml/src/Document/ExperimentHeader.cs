using System;
using System.Collections.Generic;

namespace Xeml.Document
{
    /// <summary>
    /// Who made the experiment and what it is about.
    /// </summary>
    public class ExperimentHeader
    {
        private Experimenter _experimenter = new Experimenter();
        private List<String> _keywords = new List<String>();

        public Experimenter Experimenter
        {
            get { return _experimenter; }
        }

        public String Description { get; set; }

        public List<String> Keywords
        {
            get { return _keywords; }
        }
    }
}

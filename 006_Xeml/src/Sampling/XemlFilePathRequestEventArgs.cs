/*
 * Event arguments that carry one read-write file path, stored as given with no validation.
 */
using System;

namespace Xeml.Sampling
{
    public class XemlFilePathRequestEventArgs : EventArgs
    {
        private String _filePath;

        public String FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
    }
}

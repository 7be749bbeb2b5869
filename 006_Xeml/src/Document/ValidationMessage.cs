using System;

namespace Xeml.Document
{
    /// <summary>
    /// A finding of a validation: its severity, its text and the object it concerns.
    /// </summary>
    public class ValidationMessage : EventArgs
    {
        public SeverityCode SeverityCode { get; private set; }
        public string Message { get; private set; }
        public object RelatedObject { get; private set; }

        /// <summary>
        /// Whether a listener has dealt with the finding already.
        /// </summary>
        public bool Handled { get; set; }

        public ValidationMessage(SeverityCode sc, string message, object relatedObject)
            : this(sc, message, relatedObject, false)
        {
        }

        public ValidationMessage(SeverityCode sc, string message, object relatedObject, bool handled)
        {
            this.SeverityCode = sc;
            this.Message = message;
            this.RelatedObject = relatedObject;
            this.Handled = handled;
        }
    }
}

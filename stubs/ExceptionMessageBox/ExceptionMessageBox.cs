// Stand-in for the SQL Server exception message box: shows the exception's message in a plain MessageBox.
using System;
using System.Windows.Forms;

namespace Microsoft.SqlServer.MessageBox
{
    /// <summary>
    /// Shows an exception to the user.
    /// </summary>
    public class ExceptionMessageBox
    {
        private readonly Exception _exception;

        public ExceptionMessageBox(Exception exception)
        {
            _exception = exception;
        }

        /// <summary>
        /// Shows the exception's message, owned by the given window.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            return System.Windows.Forms.MessageBox.Show(owner, _exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

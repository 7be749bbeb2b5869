// Stand-in for the Krypton toolkit's KryptonDataGridView: a plain DataGridView.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A data grid view (Windows Forms DataGridView underneath).
    /// </summary>
    public class KryptonDataGridView : DataGridView
    {
    }
}

// Stand-in for the Krypton toolkit's KryptonPanel: a plain Panel that also takes ISupportInitialize calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A panel (Windows Forms Panel underneath).
    /// </summary>
    public class KryptonPanel : Panel, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

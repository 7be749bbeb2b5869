using System.Linq;
using System.Windows.Forms;
using XemlInteractiveDesigner;
using Xunit;

namespace Xeml.Tests.Designer
{
    public class MainFormTests
    {
        private static ToolStripMenuItem MenuItem(Form form, string name)
        {
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                .First(i => i.Name == name);
        }

        [Fact]
        public void ViewMenuSwitchesBetweenDesignAndCodeMode()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Control design = form.Controls.Find("designPanel", true)[0];
                Control code = form.Controls.Find("codeTextBox", true)[0];
                Assert.True(design.Visible && !code.Visible);
                MenuItem(form, "codeModeMenuItem").PerformClick();
                Assert.True(code.Visible && !design.Visible);
                MenuItem(form, "designModeMenuItem").PerformClick();
                Assert.True(design.Visible && !code.Visible);
            }
        }
    }
}

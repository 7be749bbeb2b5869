using System;
using System.Windows.Forms;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// Starts the designer; an optional argument names the document to open.
  /// </summary>
  internal static class Program
  {
    [STAThread]
    private static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}

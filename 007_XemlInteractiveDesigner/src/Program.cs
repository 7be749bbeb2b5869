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
      ProviderPlugins.Load();
      ProviderPlugins.SeedConfigurations();
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      MainForm form = new MainForm();
      // Opened once the window is laid out, so the timeline takes the window's width.
      if (args.Length > 0)
        form.Load += (s, e) => form.OpenDocument(args[0]);
      Application.Run(form);
    }
  }
}

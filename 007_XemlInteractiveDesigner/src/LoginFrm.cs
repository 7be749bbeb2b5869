using System.Windows.Forms;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Sampling.Contracts;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// The login prompt that answers a data provider's AuthenticationRequest: user name, password and
  /// whether the credentials are kept.
  /// </summary>
  public partial class LoginFrm : Form
  {
    public LoginFrm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Answers the credential requests of the document's loaded data providers with the prompt.
    /// </summary>
    public static void AnswerRequests(IDocument document)
    {
      foreach (DataProviderResource resource in document.DocumentResources.DataProvider)
      {
        if (resource.Provider != null)
        {
          AnswerRequests(resource.Provider);
        }
      }
    }

    /// <summary>
    /// Answers the provider's credential requests with the prompt. Credentials the user chose to
    /// keep answer the provider's later requests without asking again.
    /// </summary>
    public static void AnswerRequests(IDataProvider provider)
    {
      AuthenticationRequestEventArgs kept = null;
      provider.AuthenticationRequest += (sender, e) =>
      {
        if (kept == null)
        {
          using (LoginFrm frm = new LoginFrm())
          {
            frm.Text = "Login: " + provider.ComponentName;
            e.Cancel = frm.ShowDialog() != DialogResult.OK;
            e.UserName = frm.userNameTextBox.Text;
            e.Password = frm.passwordTextBox.Text;
            e.PersistCredentials = frm.keepCheckBox.Checked;
          }
          if (!e.Cancel && e.PersistCredentials)
            kept = e;
        }
        else
        {
          e.UserName = kept.UserName;
          e.Password = kept.Password;
          e.PersistCredentials = true;
        }
      };
    }
  }
}

using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Xeml.Document.Properties;
using Xeml.SQLDataProviders;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// The data providers as the designer's start sets them up: the plug-ins shipped beside the
  /// designer and the provider configurations of its configuration file.
  /// </summary>
  public static class ProviderPlugins
  {
    private static readonly string[] assemblyNames = { "EnzymeLib" };

    /// <summary>
    /// Loads the plug-in assemblies. The provider manager registers only the providers of
    /// assemblies that are loaded when it is first used, so this runs first.
    /// </summary>
    public static void Load()
    {
      foreach (string name in assemblyNames)
      {
        Assembly.Load(name);
      }
    }

    /// <summary>
    /// Takes the provider configurations seeded in the configuration file's user settings when
    /// none are stored. Mono's settings provider reads user-scoped values of that file back empty,
    /// so they are read from the section here.
    /// </summary>
    public static void SeedConfigurations()
    {
      if (Settings.Default.DataProvider != null && Settings.Default.DataProvider.Count > 0)
      {
        return;
      }
      ClientSettingsSection section = ConfigurationManager.GetSection("userSettings/Xeml.Document.Properties.Settings") as ClientSettingsSection;
      SettingElement setting = section == null ? null : section.Settings.Get("DataProvider");
      if (setting != null)
      {
        XmlSerializer serializer = new XmlSerializer(typeof(DataProviderConfigurations));
        Settings.Default.DataProvider = (DataProviderConfigurations)serializer.Deserialize(new StringReader(setting.Value.ValueXml.InnerXml));
      }
    }
  }
}

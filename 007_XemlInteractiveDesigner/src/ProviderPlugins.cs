using System.Reflection;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// The data-provider plug-ins shipped beside the designer. The provider manager registers only the
  /// providers of assemblies that are loaded when it is first used, so the start loads them first.
  /// </summary>
  public static class ProviderPlugins
  {
    private static readonly string[] assemblyNames = { "EnzymeLib" };

    public static void Load()
    {
      foreach (string name in assemblyNames)
      {
        Assembly.Load(name);
      }
    }
  }
}

using System;
using System.Reflection;
using XemlInteractiveDesigner;
using Xunit.Sdk;

[assembly: Xeml.Tests.Providers.ProviderPluginsLoaded]

namespace Xeml.Tests.Providers
{
    /// <summary>
    /// Sets up the data providers before every test as the designer's start does before anything
    /// else: the provider manager registers only the providers of assemblies loaded when any test
    /// first uses it, and documents look up the seeded configurations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ProviderPluginsLoadedAttribute : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            ProviderPlugins.Load();
            ProviderPlugins.SeedConfigurations();
        }
    }
}

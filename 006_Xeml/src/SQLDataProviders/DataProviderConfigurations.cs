using System.Collections.Generic;

namespace Xeml.SQLDataProviders
{
    /// <summary>
    /// The saved provider configurations, looked up by their Name. It is stored in the user
    /// settings, so it must stay XML serializable.
    /// </summary>
    public class DataProviderConfigurations : List<DataProviderConfiguration>
    {
        public bool Contains(string name)
        {
            return this.Exists(x => x.Name == name);
        }

        /// <summary>
        /// Removes every configuration of that name.
        /// </summary>
        public bool Remove(string name)
        {
            return this.RemoveAll(x => x.Name == name) > 0;
        }
    }
}

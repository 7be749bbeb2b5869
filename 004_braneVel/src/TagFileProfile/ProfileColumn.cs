/*
 * DataColumn that carries a per-column dictionary of sample attributes, set to an empty one on
 * construction.
 */
using System.Collections.Generic;

namespace braneVel.TagFileProfile {
    public class ProfileColumn : System.Data.DataColumn {
        public ProfileColumn(string columnName, System.Type dataType)
            : base(columnName, dataType) {
            this.SampleInfo = new Dictionary<string, string>();
        }

        public Dictionary<string, string> SampleInfo { get; set; }

        /// <summary>
        /// TryGetValue sets value to null on a missing key, so an absent attribute returns null
        /// rather than an empty string.
        /// </summary>
        public string GetSampleInfo(string key) {
            var value = string.Empty;
            this.SampleInfo.TryGetValue(key, out value);
            return value;
        }
    }
}

/*
 * Treats paths that share a file name, in any folder, as duplicates, and can report them, list
 * each first path or drop the rest.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvveRen.IsaExport {
	class Files {
		public IEnumerable<string> getFirstFromDuplicates(List<string> files) {
			foreach (var group in getDuplicates(files)) {
				yield return group.First();
			}
		}

		public List<string> removeDuplicates(List<string> files) {
			var clone = files.Clone();

			foreach (var group in getDuplicates(clone)) {
				foreach (var item in group.Skip(1)) {
					clone.Remove(item);
				}
			}
			return clone;
		}


		public IEnumerable<IGrouping<string, string>> getDuplicates(List<string> files) {
			// Grouping uses only the name part, case-sensitively, so "a/x.txt" and "b/x.txt" fall
			// into one group.
			return files.GroupBy(x => Path.GetFileName(x)).Where(g => g.Count() > 1);
		}

		public bool checkDuplicates(List<string> files) {
			return getDuplicates(files).Count() > 0;
		}
	}
}

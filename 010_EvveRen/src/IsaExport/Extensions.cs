/*
 * Extension helpers: an enum value's Description text, every file under a directory tree, and
 * item-by-item list cloning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

namespace EvveRen.IsaExport {

	static class Extensions {

		public static string GetDescription(this Enum enumValue) {
			DescriptionAttribute attribute = null;

			// A value with no single member name, such as combined flags, makes the [0] index
			// throw, so an empty string results.
			try {
				attribute = enumValue
					.GetType()
					.GetMember(enumValue.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false)
					.Cast<DescriptionAttribute>().SingleOrDefault();
			} catch (Exception) {
			}

			return attribute == null ? string.Empty : attribute.Description;
		}

		public static List<string> GetFilesRecursively(this string startDir) {
			List<string> filesList = Directory.GetFiles(startDir).ToList();
			// Files of startDir come first, then each subdirectory's files, depth first.
			foreach (var dir in Directory.GetDirectories(startDir)) {
				filesList.AddRange(dir.GetFilesRecursively());
			}

			return filesList;
		}


		public static List<T> Clone<T>(this List<T> listToClone) where T : ICloneable {
			return listToClone.Select(item => (T)item.Clone()).ToList();
		}

	}
}

/*
 * Holds a file location split into directory, name without extension and extension, and rebuilds
 * the full path from those parts. Each Create overload splits its input at the last separator and
 * the last dot, then passes the parts to the private constructor. The constructor validates the
 * parts and derives FileName and Path, and the instance cannot change after that.
 */
using System;
using System.IO;
using System.Linq;

namespace cyroRel.Common
{
	public class FileDetails
	{
		public string FileName { get; }

		public string Extension { get; }

		public string FileNameWithoutExtension { get; }

		public string Directory { get; }

		public string Path { get; }

		private FileDetails(string directory, string fileNameWithoutExtension, string extension)
		{
			Directory = directory ?? "";
			FileNameWithoutExtension = fileNameWithoutExtension ?? "";
			Extension = extension ?? "";
			// Parts may not contain the platform directory separator, and a non-empty extension
			// must start with a dot; null parts become empty strings.
			if (FileNameWithoutExtension.Any((char a) => a == System.IO.Path.DirectorySeparatorChar))
			{
				throw new ArgumentException($"The file name cannot contain '{System.IO.Path.DirectorySeparatorChar}'",
					"fileNameWithoutExtension");
			}

			if (Extension.Length > 0 && !Extension.StartsWith("."))
			{
				throw new ArgumentException("The file extension has to start with '.'", "extension");
			}

			if (Extension.Any((char a) => a == System.IO.Path.DirectorySeparatorChar))
			{
				throw new ArgumentException($"The file extension cannot contain '{System.IO.Path.DirectorySeparatorChar}'",
					"extension");
			}

			// Example on Windows: directory C:\a, name b.tar and extension .gz give FileName
			// b.tar.gz and Path C:\a\b.tar.gz; with no directory, Path is just the file name.
			FileName = fileNameWithoutExtension + extension;
			Path = string.IsNullOrEmpty(Directory)
				? FileName
				: string.Join(new string(System.IO.Path.DirectorySeparatorChar, 1), Directory, FileName);
		}

		public static FileDetails Create(string directory, string fileNameWithoutExtension, string extension)
		{
			return new FileDetails(directory, fileNameWithoutExtension, extension);
		}

		public static FileDetails Create(string directory, string fileNameWithExtension)
		{
			(string fileNameWithoutExtension, string extension) tuple = splitFileNameWithExtension(fileNameWithExtension);
			string item = tuple.fileNameWithoutExtension;
			string item2 = tuple.extension;
			return new FileDetails(directory, item, item2);
		}

		public static FileDetails Create(string path)
		{
			(string directory, string fileNameWithExtension) tuple = splitPath(path);
			string item = tuple.directory;
			(string fileNameWithoutExtension, string extension) tuple2 = splitFileNameWithExtension(tuple.fileNameWithExtension);
			string item2 = tuple2.fileNameWithoutExtension;
			string item3 = tuple2.extension;
			return new FileDetails(item, item2, item3);
		}

		private static (string directory, string fileName) splitPath(string path)
		{
			return split(System.IO.Path.DirectorySeparatorChar, path ?? "", false, includeSeparator: false);
		}

		private static (string fileNameWithoutExtension, string extension) splitFileNameWithExtension(
			string fileNameWithExtension)
		{
			return split('.', fileNameWithExtension ?? "", true);
		}

		/// <summary>
		/// Splits at the last occurrence of the separator. With no match, defaultFirst decides
		/// which side gets the whole string: 'README' becomes ('README', '') for extensions, while
		/// a bare path becomes ('', name). includeSeparator keeps the dot on the right, so
		/// 'b.tar.gz' gives ('b.tar', '.gz') and '.bashrc' gives ('', '.bashrc').
		/// </summary>
		private static (string left, string right) split(char separator, string name, bool defaultFirst,
			bool includeSeparator = true)
		{
			if (name == null)
			{
				name = string.Empty;
			}

			int num = name.LastIndexOf(separator);
			if (num == -1)
			{
				if (!defaultFirst)
				{
					return ("", name);
				}

				return (name, "");
			}

			string item = name.Substring(0, num);
			string item2 = (includeSeparator ? name.Substring(num) : name.Substring(num + 1));
			return (item, item2);
		}

		public override string ToString()
		{
			return $"FileDetails('{Directory}', '{FileNameWithoutExtension}',  '{Extension}')";
		}
	}
}

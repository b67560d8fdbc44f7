namespace Nornenia.Utils
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Фильтрация запрещенных имен, обрезка имен файлов до максимально допустимой длины
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Both tables are sorted once because the filters look characters up with
        /// Array.BinarySearch.
        /// </summary>
        private static readonly char[] s_sortedInvalidPathChars = CreateSortedInvalidChar(path: true);
        private static readonly char[] s_sortedInvalidNameChars = CreateSortedInvalidChar(path: false);



        #region API

        /// <summary>
        /// Убрать из имени пути/файла/каталога недопустимые символы
        /// </summary>
        /// <param name="filePath">Строка, представляющая имя пути/файла/каталога</param>
        /// <returns>Имя без запрещенных символов</returns>
        public static string RemoveInvalidPathChars(string filePath)
        {
            // Every character in the invalid-path set is dropped; separators are kept because they
            // are valid in a path.
            StringBuilder sb = new StringBuilder(filePath.Length);
            string text = filePath;
            int length = text.Length;
			int index = 0;
			while (index < length)
			{
				char c = text[index];
                if (Array.BinarySearch(s_sortedInvalidPathChars, c) < 0)
                {
					sb.Append(c);
				}
				index++;
            }
            return sb.ToString();
        }


        /// <summary>
        /// Убрать из строки с именем файла/каталога недопустимые символы
        /// </summary>
        /// <param name="fileName">Строка с именем файла/каталога</param>
        /// <returns>Имя без запрещенных символов</returns>
        public static string RemoveInvalidNameChars(string fileName)
        {
            // This set also contains the directory separators, so a path comes back joined into
            // one name.
            StringBuilder sb = new StringBuilder(fileName.Length);
            string text = fileName;
            int length = text.Length;
            int index = 0;
            while (index < length)
            {
                char c = text[index];
                if (Array.BinarySearch(s_sortedInvalidNameChars, c) < 0)
                {
                    sb.Append(c);
                }
                index++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Заменить в имени пути/файла/каталога недопустимые символы
        /// </summary>
        /// <param name="filePath">Строка, представляющая имя пути/файла/каталога</param>
        /// <param name="replaceChar">Строка, представляющая символ замены</param>
        /// <returns>Новое имя из замененных символов</returns>
        public static string ReplaceInvalidPathChars(string filePath, string replaceChar)
        {
            StringBuilder sb = new StringBuilder(filePath.Length);
            string text = filePath;
            int length = text.Length;
            int index = 0;
            while (index < length)
            {
                char c = text[index];
                if (Array.BinarySearch(s_sortedInvalidPathChars, c) < 0)
                {
                    sb.Append(c);
                }
                else
                {
                    // replaceChar is a string, so each forbidden character can turn into several
                    // characters, or into none when it is empty.
                    sb.Append(replaceChar);
                }
                index++;
            }

            return sb.ToString();
        }


        /// <summary>
        /// Заменить в имени файла / каталога недопустимые символы
        /// </summary>
        /// <param name="fileName">Строка, представляющая имя файла</param>
        /// <param name="replaceChar">Строка, представляющая символ замены</param>
        /// <returns>New name with the symbol changed</returns>
        public static string ReplaceInvalidNameChars(string fileName, string replaceChar)
        {
            StringBuilder sb = new StringBuilder(fileName.Length);
            string text = fileName;
            int length = text.Length;
            int index = 0;
            while (index < length)
            {
                char c = text[index];
                if (Array.BinarySearch(s_sortedInvalidNameChars, c) < 0)
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(replaceChar);
                }
                index++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Преобразует полученное в имя файла
        /// Для этого из него будут исключены запрещенные символы
        /// и оно будет обрезано до необходимой длины
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="extension">Расширение</param>
        /// <param name="maxLength">Максимальная длина</param>
        public static string CreateFileName(string name, string extension, int maxLength)
        {
            // A null name leaves only the extension; when both are null, RemoveInvalidNameChars
            // throws on the null.
            if (name == null)
            {
                name = extension;
            }
            else
            {
                // Keeps only the part after the last '\\' or '/'. The separator itself stays in
                // the substring and is then removed as an invalid name character; a separator at
                // index 0 is not cut.
                int idx = name.LastIndexOfAny(s_FilePathSeparators);
                if (idx > 0)
                    name = name.Substring(idx);
            }

            if (extension != null)
            {
                // The extension is expected to carry its own leading dot, because nothing adds
                // one.
                name = name + extension;
            }

            return PathHelper.TruncateFileName(RemoveInvalidNameChars(name), maxLength);
        }

        /// <summary>
        /// Преобразует полученное в имя файла
        /// Для этого из него будут исключены запрещенные символы
        /// и оно будет обрезано до необходимой длины
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="maxLength">Максимальная длина</param>
        public static string CreateFileName(string name, int maxLength)
        {
            // Null or empty input is returned as it is.
            if (String.IsNullOrEmpty(name))
                return name;
            int idx = name.LastIndexOfAny(s_FilePathSeparators);
            if (idx > 0)
                name = name.Substring(idx);
            return PathHelper.TruncateFileName(RemoveInvalidNameChars(name), maxLength);
        }

        /// <summary>
        /// Обрезать имя файла до необходимой длины
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="maxLength">Максимальная длина</param>
        public static string TruncateFileName(string fileName, int maxLength)
        {
            if (fileName == null)
                return null;
            // A maxLength below zero makes Substring throw.
            if (fileName.Length > maxLength)
            {
                string name = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);

                // When there is no extension, or the extension alone is longer than maxLength, the
                // name is cut blindly and may lose part of the extension.
                if (String.IsNullOrEmpty(extension) || extension.Length > maxLength)
                {
                    return fileName.Substring(0, maxLength);
                }
                // The extension is kept whole and the base name shortened: "report.docx" with
                // maxLength 8 gives "rep" + ".docx".
                int nameMaxLength = maxLength - extension.Length;
                // Trim can make the result shorter than maxLength when the cut ends in spaces.
                return (name.Substring(0, nameMaxLength) + extension).Trim();
            }

            return fileName;
        }
        #endregion

        #region PRIVATE
        private static char[] CreateSortedInvalidChar(bool path)
        {
            char[] invalidPathChars = path ? Path.GetInvalidPathChars() : Path.GetInvalidFileNameChars();
            Array.Sort(invalidPathChars);

            return invalidPathChars;
        }

        /// <summary>
        /// Список разделителей, используемых в файловой системе
        /// </summary>
        private static readonly char[] s_FilePathSeparators = new char[] { '\\', '/' };
        #endregion PRIVATE
    }
}

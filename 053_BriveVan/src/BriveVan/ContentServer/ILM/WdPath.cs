namespace BriveVan.ContentServer.ILM
{
	/// <summary>
	/// Splits a request address into repository, path inside it and a cache key. Only the public
	/// constructor parses; GetParent builds the rest directly.
	/// </summary>
	public class WdPath
	{
		/// <summary>
		/// Префикс в адресе для webdav запросов. Ожидаем /ilm/...
		/// </summary>
		public const string BaseFolder = "ilm";

		/// <summary>
		/// Полный адрес (вида /ilm/ED/folder1/... или /ilm/ED)
		/// </summary>
		public readonly string fullUrl;

		/// <summary>
		/// Имя репозитория
		/// </summary>
		public readonly string repository;

		/// <summary>
		/// Путь разбитый по '/' или null для случая, если указан только репозиторий (вида /ilm/ED)
		/// </summary>
		public readonly string[] pathSplitted;

		/// <summary>
		/// Путь внутри репозитория (folder1/...) или null для случая, если указан только репозиторий (вида /ilm/ED)
		/// </summary>
		public readonly string relativ;

		/// <summary>
		/// Ключ для FolderCache - путь от "репозитория" без узла "ilm" (ED/folder1/...), 
		/// </summary>
		public readonly string key;

		/// <summary>
		/// Works on plain strings: "ED/a/b/" gives "ED/a"; a path with no '/' after position 0
		/// gives null, as do null and empty input.
		/// </summary>
		public static string GetParentPath(string path)
		{
			path = path?.TrimEnd('/');
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			int lastIndex = path.LastIndexOf('/');
			if (lastIndex > 0)
			{
				return path.Substring(0, lastIndex);
			}

			return null;
		}

		/// <summary>
		/// "ED/a/b/" gives "b"; without an inner '/' the whole trimmed path is returned.
		/// </summary>
		public static string GetName(string path)
		{
			path = path?.TrimEnd('/');
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			int lastIndex = path.LastIndexOf('/');
			if (lastIndex > 0)
			{
				return path.Substring(lastIndex + 1);
			}

			return path;
		}

		public string CreateChildFull(string child)
		{
			return fullUrl + "/" + child;
		}

		public string GetName()
		{
			if (pathSplitted == null)
			{
				return repository;
			}
			return pathSplitted[pathSplitted.Length - 1];
		}

		public string GetParentPath()
		{
			if (relativ == null)
			{
				if (repository == null)
				{
					return null;
				}
				else
				{
					return repository;
				}
			}
			else
			{
				return GetParentPath(relativ);
			}
		}

		/// <summary>
		/// Returns the keys of every ancestor folder, nearest last: for ED with a/b/c it gives
		/// "ED/a" and "ED/a/b". Null when there is no folder part.
		/// </summary>
		public string[] GetAllParentKeys()
		{
			if (repository == null)
			{
				return null;
			}
			if (relativ == null)
			{
				return null;
			}
			var key = new System.Text.StringBuilder(repository);
			var result = new string[pathSplitted.Length - 1];
			for (int i = 0; i < pathSplitted.Length - 1; i++)
			{
				key.Append("/");
				key.Append(pathSplitted[i]);
				result[i] = key.ToString();
			}
			return result;
		}

		/// <summary>
		/// Builds the parent without reparsing by cutting the last segment plus its '/' off both
		/// fullUrl and relativ, which relies on fullUrl ending in relativ without a trailing '/'.
		/// </summary>
		public WdPath GetParent()
		{
			if (repository == null)
			{
				return null;
			}
			// Если документ в корне хранилища, то вернём "корень" (адреса репозиториев) 
			if (relativ == null)
			{
				return new WdPath(null, null, null, null);
			}
			// A single folder's parent is the repository itself, with no path parts.
			if (pathSplitted.Length == 1)
			{
				return new WdPath(repository, null, this.fullUrl.Remove(this.fullUrl.Length - this.relativ.Length - 1), null);
			}
			else
			{
				int partInd = this.pathSplitted.Length - 1;

				// Длина последней папки в пути + '/'
				var lastFolderLenght = this.pathSplitted[partInd].Length + 1;
				string repository = this.repository;
				string[] pathSplitted = new string[partInd];
				System.Array.Copy(this.pathSplitted, pathSplitted, partInd);
				string fullUrl = this.fullUrl.Remove(this.fullUrl.Length - lastFolderLenght);
				string relativ = this.relativ.Remove(this.relativ.Length - lastFolderLenght);
				return new WdPath(repository, pathSplitted, fullUrl, relativ);
			}
		}

		/// <summary>
		/// Разбиение Uri на составляющие <br/>
		/// Ресурс https://archive/ilm/ED/<br/>
		/// fullPath https://archive/[ilm]/ED - fullUrl<br/>
		/// path [ilm]/ED<br/>
		/// path[пусто]<br/>
		/// pathPrefix 17 - смещение в path от начала до repository 
		/// </summary>
		/// <param name="fullPath">Полный Uri или путь</param>
		/// <param name="pathPrefix">Смещение для path  до repository</param>
		public WdPath(string fullPath, int pathPrefix)
		{
			fullUrl = fullPath.TrimEnd('/');
			// pathPrefix is an offset into fullPath, so it must not exceed its length. An empty
			// remainder leaves every field but fullUrl null, meaning the list of repositories.
			var path = fullPath.Substring(pathPrefix).Trim('/');
			if (!string.IsNullOrEmpty(path))
			{
				// The count of 2 keeps everything after the first '/' as relativ, so "ED/a/b"
				// gives repository "ED" and relativ "a/b".
				string[] words = path.Split(new[] { '/' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
				{
					repository = null;
					pathSplitted = null;
					key = null;
					return;
				}
				if (words.Length == 1)
				{
					repository = words[0];
					relativ = null;
					pathSplitted = null;
					key = repository;
					return;
				}
				repository = words[0];
				relativ = words[1];
				pathSplitted = words[1].Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
				key = repository + "/" + relativ;
			}
		}

		private WdPath(string repositoryNew, string[] pathSplittedNew, string fullUrlNew, string relativNew)
		{
			repository = repositoryNew;
			pathSplitted = pathSplittedNew;
			fullUrl = fullUrlNew;
			relativ = relativNew;
			if (relativ == null)
			{
				key = repository;
				return;
			}
			key = repository + "/" + relativ;
		}

		/// <summary>
		/// Key of the parent folder, or null when the item sits directly in the repository or is a
		/// repository.
		/// </summary>
		public string ParentKey
		{
			get
			{
				if (pathSplitted?.Length > 1)
				{
					return GetParentPath(key);
				}
				return null;
			}
		}

		public override string ToString()
		{
			return key;
		}
	}
}

namespace BriveVan.ContentServer.ILM
{
	/// <summary>
	/// Сборник заголовков запроса и ответа для webdav запросов и именованных свойств для ElementData.
	/// У заголовков должен быть общий формат : "X-IP-VariableName"
	/// </summary>
	public class HttpHeader
	{
		#region Заголовки для запросов
		/// <summary>
		/// Хедер для типа удаления
		/// </summary>
		public const string DeleteTypeHeader = "X-IP-DeleteType";

		/// <summary>
		/// Значение Хедера для удаления - "Полное удаление"
		/// </summary>
		public const string DeleteType_Purge = "Purge";

		/// <summary>
		/// Значение Хедера для удаления - "Удаление в корзину c возможным восстановлением"
		/// </summary>
		public const string DeleteType_RecyleBin = "RecyleBin";

		/// <summary>
		/// Хедер для типа обновления срока хранения
		/// </summary>
		public const string RetentionUpdateTypeHeader = "X-IP-RetentionUpdateType";

		/// <summary>
		/// Значение Хедера для обновления срока хранения - "Обновление только БД"
		/// </summary>
		public const string RetentionUpdateType_Database = "Database";

		/// <summary>
		/// Значение Хедера для обновления срока хранения - "Обновление Storage"
		/// </summary>
		public const string RetentionUpdateType_Storage = "Storage";

		/// <summary>
		/// Значение Хедера для обновления срока хранения - "Обновление Storage и ожадать выполнения"
		/// </summary>
		public const string RetentionUpdateType_StorageAndWait = "StorageAndWait";

		/// <summary>
		/// Хедер при создании-изменении документов. Если true - проверять существование
		/// </summary>
		public const string CreateDocumentVerifyExisting = "X-IP-CreateDocumentVerifyExisting";

		#endregion

		#region Общие заголовки
		/// <summary>
		/// Хедер для поиска объекта по EID
		/// </summary>
		public const string Eid = "X-IP-Eid";

		/// <summary>
		/// Хедер для поиска объекта по ID документа
		/// </summary>
		public const string DocumentId = "X-IP-DocumentId";

		/// <summary>
		/// Хедер для поиска объекта по ID папки
		/// </summary>
		public const string FolderId = "X-IP-FolderId";

		/// <summary>
		/// Хедер для поиска объекта по Path
		/// </summary>
		public const string Path = "X-IP-Path";

		/// <summary>
		/// Хедер для подсчёта дочерних элементов в CheckDeleteRequest
		/// </summary>
		public const string Count = "X-IP-Count";
		#endregion
	}
}

namespace cyroRel.CloudSync
{
    /// <summary>
    /// Полная информация о папке
    /// </summary>
    /// <param name="ItemUri">Ссылка</param>
    /// <param name="FolderName">Название папки</param>
    /// <param name="FolderPath">Путь до папки</param>
    public record FolderDto(string ItemUri, string FolderName, string FolderPath);
}

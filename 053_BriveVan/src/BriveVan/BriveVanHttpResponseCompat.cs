namespace BriveVan
{
	public static class BriveVanHttpResponseCompat
	{
		/// <summary>Content-Disposition: attachment with the file name; a given id is added to the name ("name_id.ext").</summary>
		public static void AddContentDispositionAttachment(this System.Web.HttpResponse response, string fileName, string id = null)
		{
			if (!string.IsNullOrEmpty(id))
				fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + id + System.IO.Path.GetExtension(fileName);
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
		}
	}
}

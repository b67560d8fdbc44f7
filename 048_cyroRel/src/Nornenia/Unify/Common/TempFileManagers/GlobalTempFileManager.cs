/*
 * Holds one process-wide temp file manager. The manager is created lazily under a lock, or set by
 * callers. Each replacement cleans up and disposes the manager it displaces.
 */
namespace Nornenia.Unify.Common.TempFileManagers;

public static class GlobalTempFileManager
{
	public static ITempFileManager Instance
	{
		get
		{
			// Fast path without taking the lock once a manager exists.
			if (_instance != null)
				return _instance;

			lock (_lock)
			{
				if (_instance != null)
					return _instance;

				TempFileManager instance = new(null, "GlobalDefault", false);
				SetInstance(instance);
				return instance;
			}
		}
	}

	public static void SetInstance(ITempFileManager instance)
	{
		// The swap is atomic, so only one caller gets a given old manager to clean up and dispose.
		ITempFileManager oldManager = Interlocked.Exchange(ref _instance, instance);
		if (oldManager != null)
		{
			oldManager.DeleteAllOldFilesAndEmptyDirectories();
			oldManager.Dispose();
		}
	}

	public static void SetInstanceIfNotSet(Func<ITempFileManager> tempFileManagerCreator)
	{
		// The creator runs only when no manager is set, and at most once per empty state.
		if (_instance == null)
			lock (_lock)
				if (_instance == null)
					SetInstance(tempFileManagerCreator());
	}

	private static readonly object _lock = new();
	private static ITempFileManager _instance;
}

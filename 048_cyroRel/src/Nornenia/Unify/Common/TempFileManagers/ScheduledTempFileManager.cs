/*
 * A temp file manager that calls DeleteAll on a timer, starting at once and then repeating at a
 * fixed period.
 */
namespace Nornenia.Unify.Common.TempFileManagers;

public class ScheduledTempFileManager : TempFileManager
{
	public ScheduledTempFileManager(string rootPath, int timeOutInSeconds = (60 * 60), bool keepRootAndTempPath = false)
		: base(rootPath, keepRootAndTempPath)
	{
		// Values outside 1 to 86400 seconds fall back to one hour.
		if (timeOutInSeconds < 1 || timeOutInSeconds > (60 * 60 * 24))
			timeOutInSeconds = (60 * 60);

		_scheduledTimer = new Timer(_ => DeleteAll(), this, TimeSpan.Zero, TimeSpan.FromSeconds(timeOutInSeconds));
	}

	public override void Dispose()
	{
		// Stops further timed deletions before the base cleanup runs.
		_scheduledTimer.Dispose();
		base.Dispose();
	}

	private Timer _scheduledTimer;
}

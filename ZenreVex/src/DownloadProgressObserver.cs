using ZenreVex.Common;

namespace ZenreVex
{
	/// <summary>
	/// Logs a download's progress at each whole percent (or megabyte, when the size is unknown).
	/// </summary>
	public class DownloadProgressObserver
	{
		private long _lastStep = -1;

		public void OnProgress(long received, long? total)
		{
			var step = total > 0 ? received * 100 / total.Value : received >> 20;
			if (step == _lastStep)
				return;
			_lastStep = step;
			LogSessions.Main.LogMessage(total > 0 ? "Downloading update: {0}%" : "Downloading update: {0} MB", step);
		}
	}
}

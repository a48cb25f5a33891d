namespace ZenreVex.Import
{
	public class AutoImportWorker
	{
		public static bool IsStarted;
	}
}

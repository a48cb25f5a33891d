namespace ZenreVex.Import
{
	public partial class AutoImportWorker
	{
		public static bool IsStarted;
	}
}

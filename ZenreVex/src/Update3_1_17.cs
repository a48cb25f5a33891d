namespace ZenreVex
{
	/// <summary>
	/// The first-start step of version 3.1.17: it has no work, so nothing is recorded for it.
	/// </summary>
	public class Update3_1_17 : IFirstRunUpdate
	{
		public bool Run()
		{
			return false;
		}
	}
}

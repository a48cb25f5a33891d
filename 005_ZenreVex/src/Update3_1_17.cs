namespace ZenreVex
{
	/// <summary>
	/// The first-start step of version 3.1.17.
	/// </summary>
	public class Update3_1_17 : IFirstRunUpdate
	{
		public void Run()
		{
		}
	}
}

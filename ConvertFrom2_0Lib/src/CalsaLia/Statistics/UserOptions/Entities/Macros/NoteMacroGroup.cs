using System;

namespace CalsaLia.Statistics.UserOptions.Entities.Macros
{
	/// <summary>
	/// Group that note macros can belong to.
	/// </summary>
	[Serializable]
	public class NoteMacroGroup
	{
		public Guid Id;
		public string Name;
	}
}

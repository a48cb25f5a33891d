using System.Collections.Generic;

namespace ZenreVex.Hud
{
	public interface IHeronameProvider
	{
		/// <summary>
		/// The hero among the nicknames at the table; null when none is.
		/// </summary>
		string GetHeroname(IEnumerable<string> nicknames);
	}
}

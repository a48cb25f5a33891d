/*
 * Resolves IRegHelper from Workflow on first access, then reuses it.
 */
using Common;

namespace ZenreVex.Database
{
	public class RegHelperProvider
	{
		private static IRegHelper currentRegHelper;

		public static IRegHelper Current => currentRegHelper ?? (currentRegHelper = Workflow.Get<IRegHelper>());
		
	}
}

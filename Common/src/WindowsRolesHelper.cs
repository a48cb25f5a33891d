/*
 * Reports whether the current Windows identity is in the built-in Administrators role, checked
 * through a WindowsPrincipal.
 */
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace Common
{
	public class WindowsRolesHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAdministrator() {
			WindowsPrincipal principal = new (WindowsIdentity.GetCurrent());
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}

using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
	/// <summary>
	/// Moves the font templates of 2.0 into the folder of the current templates.
	/// </summary>
	public class TemplatesConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertFonts()
		{
			PopupConverter.Convert<Template<FontOptions>>(@"\Config\Fonts", ".font");
		}
	}
}

/*
 * Implements IGetCharacterticString by returning the object's own ToString text.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class GetCharStrByToString : IGetCharacterticString
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCharString(object obj)
        {
            return obj.ToString();
        }
    }
}

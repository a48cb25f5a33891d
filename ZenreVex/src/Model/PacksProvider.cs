using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The key and IV locked (pack) entities are encrypted with, and the ids of the packs whose
    /// entities the user has.
    /// </summary>
    public static class PacksProvider
    {
        public static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("ZenreVex.Packs.Key"));
        public static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("ZenreVex.Packs.IV"));

        public static List<string> UsedPacksIds;

        public static void CheckUserPacksIds()
        {
            UsedPacksIds = Locked<Filter>().Concat(Locked<ExpressionStat>()).Concat(Locked<HudProfile>()).Concat(Locked<PopupProfile>())
                .Select(x => x.PackId).Distinct().ToList();
        }

        private static IEnumerable<MultiEntity> Locked<T>() where T : MultiEntity
        {
            return global::Common.Workflow.Get<Repository<T>>()?.ListObjects.Where(x => x.IsLocked) ?? Enumerable.Empty<T>();
        }
    }
}

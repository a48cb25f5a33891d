using ZenreVex.Database.Repository;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Tells regulars by the colour marker set on them: a marker that marks regulars makes a
	/// regular. Answers are cached per player.
	/// </summary>
	public class RegHelper : KeyValueCache<NicknameRoom, bool>, IRegHelper
	{
		public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
		{
			return GetItem(nickname.ToNicknameRoom(room));
		}

		public override bool LoadItem(NicknameRoom player)
		{
			return global::Common.Workflow.Get<ColorMarkersRepository>()?.Get(player)?.ColorMarker.IsReg == true;
		}

		public void RemoveFromCache(NicknameRoom player)
		{
			lock (CachedItems)
				CachedItems.Remove(player);
		}
	}
}

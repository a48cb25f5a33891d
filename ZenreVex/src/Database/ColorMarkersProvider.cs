using ZenreVex.Database.Repository;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The colour markers set on players.
	/// </summary>
	public interface IColorMarkersProvider
	{
		/// <summary>
		/// Null for a player with no marker.
		/// </summary>
		PlayerColorMarker Get(NicknameRoom player);

		/// <summary>
		/// Marks the player, or with a null marker takes his marker off.
		/// </summary>
		void Set(NicknameRoom player, ColorMarker marker);
	}

	/// <summary>
	/// The colour markers set on players, kept in their repository; a marked player is asked of the
	/// reg helper anew.
	/// </summary>
	public class ColorMarkersProvider : IColorMarkersProvider
	{
		private readonly ColorMarkersRepository _repository;
		private readonly IRegHelper _regHelper;

		public ColorMarkersProvider(ColorMarkersRepository repository, IRegHelper regHelper)
		{
			_repository = repository;
			_regHelper = regHelper;
		}

		public PlayerColorMarker Get(NicknameRoom player)
		{
			return _repository.Get(player);
		}

		public void Set(NicknameRoom player, ColorMarker marker)
		{
			_repository.Set(player, marker);
			(_regHelper as RegHelper)?.RemoveFromCache(player);
		}
	}
}

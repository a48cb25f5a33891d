using ZenreVex.Database.Repository;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Gives the colour marker of a player.
	/// </summary>
	public interface IColorMarkersProvider
	{
		PlayerColorMarker GetColorMarker(NicknameRoom player);
	}

	/// <summary>
	/// Gives the colour marker set on a player.
	/// </summary>
	public class ColorMarkersProvider : IColorMarkersProvider
	{
		private readonly ColorMarkersRepository _repository;

		public ColorMarkersProvider(ColorMarkersRepository repository, IRegHelper regHelper)
		{
			_repository = repository;
		}

		public PlayerColorMarker GetColorMarker(NicknameRoom player)
		{
			return _repository.Get(player);
		}
	}
}

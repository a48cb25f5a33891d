using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Told which player or alias the user chose in the player dialog.
	/// </summary>
	public interface IPlayerDialogObserver
	{
		void OnPlayerSelected(NicknameRoom player);
		void OnPlayerAliasSelected(PlayerAlias alias);
	}

	/// <summary>
	/// Picks the player or alias a window shows; the choice is kept as the players provider.
	/// </summary>
	public class PlayerDialogViewModel : ObservableObject
	{
		private readonly IPlayerDialogObserver observer;
		private IPlayersProvider selectedPlayersProvider;

		public PlayerDialogViewModel(IPlayerDialogObserver observer)
		{
			this.observer = observer;
		}

		public IPlayersProvider SelectedPlayersProvider
		{
			get => selectedPlayersProvider;
			private set { selectedPlayersProvider = value; RaisePropertyChanged(nameof(SelectedPlayersProvider)); }
		}

		public void SelectPlayer(NicknameRoom player)
		{
			SelectedPlayersProvider = player;
			observer.OnPlayerSelected(player);
		}

		public void SelectAlias(PlayerAlias alias)
		{
			SelectedPlayersProvider = alias;
			observer.OnPlayerAliasSelected(alias);
		}
	}
}

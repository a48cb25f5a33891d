using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Database;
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
	/// Picks the player or alias a window shows, in the search dialog over the database's players or
	/// the saved aliases; the choice is kept as the players provider.
	/// </summary>
	public class PlayerDialogViewModel : ObservableObject
	{
		private readonly IPlayerDialogObserver observer;
		private IPlayersProvider selectedPlayersProvider;

		public PlayerDialogViewModel(IPlayerDialogObserver observer)
		{
			this.observer = observer;
			ChoosePlayerCommand = new RelayCommand(ChoosePlayer);
			ChooseAliasCommand = new RelayCommand(ChooseAlias);
		}

		public ICommand ChoosePlayerCommand { get; }

		public ICommand ChooseAliasCommand { get; }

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

		private void ChoosePlayer()
		{
			var players = new PlayersRepository();
			players.Load();
			var chosen = SearchDialogService<SearchablePlayer>.ShowSearchDialog("Player", players.GetAllPlayers().Select(x => new SearchablePlayer { Player = x.Player }).ToList());
			if (chosen != null)
				SelectPlayer(chosen.Player);
		}

		private void ChooseAlias()
		{
			var alias = SearchMultiEntityDialogService.ShowSearchDialog<PlayerAlias>();
			if (alias != null)
				SelectAlias(alias);
		}

		private class SearchablePlayer : ISearchableItem
		{
			public NicknameRoom Player;

			public string SearchableText => Player.ToString();

			public bool HitsSearchCriteria { get; set; }

			public int SearchPriority { get; set; }
		}
	}
}

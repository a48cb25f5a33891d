using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the player's main statistics popup with the popup profile of the game type, closing the
    /// main popups that are not pinned; reopens a popup with another game type, profile or mode.
    /// </summary>
    public static class StatisticsPopupService
    {
        public static void ShowMainPopup(string nickname, Rooms room, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool isHerosStatisticsMode = false)
        {
            Show(nickname, room, gameType, gameType.PopupProfileId, context, currentHand, psd, isHerosStatisticsMode);
        }

        /// <summary>
        /// The window bound to this view model is closed first. No psd is passed, so the statistics
        /// are looked up again.
        /// </summary>
        public static void ReopenMainPopup(MainPopupViewModel viewModel, GameTypeOption gameType, int profileId, bool isHerosStatisticsMode)
        {
            Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.DataContext == viewModel)?.Close();
            Show(viewModel.Nickname, viewModel.Data.Player.Room, gameType, profileId, viewModel.Context, viewModel.Data.CurrentHand, null, isHerosStatisticsMode);
        }

        private static void Show(string nickname, Rooms room, GameTypeOption gameType, int profileId, StatisticsViewContext context, Hand currentHand, PlayerStatisticsData psd, bool isHerosStatisticsMode)
        {
            var profiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
            // An unknown profile id falls back to the first profile. Only when no profiles exist
            // does nothing open.
            var popupProfile = profiles.FirstOrDefault(x => x.Id == profileId) ?? profiles.FirstOrDefault();
            if (popupProfile == null)
            {
                LogSessions.Main.LogWarning("No popup profile to open the popup with");
                return;
            }

            // In hero mode, nickname and room are ignored and any psd passed in is dropped, so the
            // hero's statistics come from the provider.
            NicknameRoom player = isHerosStatisticsMode ? context.HeroPlayer : nickname.ToNicknameRoom(room);
            psd = isHerosStatisticsMode ? null : psd ?? context.TablePsd;
            // A player with no saved statistics still gets a popup, built from an empty
            // PlayerStatisticsData.
            psd = psd ?? Workflow.Get<IPlayerStatisticsDataProvider>().GetPsd(player) ?? new PlayerStatisticsData { Player = player };
            PlayerNotes notes = Workflow.Get<PlayerNotesProvider>()?.GetNotes(psd.Player);

            // The context passed in is changed here, not copied.
            context.IsHud = false;
            context.IsMainPopup = true;
            context.IsHerosStatisticsMode = isHerosStatisticsMode;
            context.PopupProfile = popupProfile;

            var data = new StatisticsViewData
            {
                Psd = psd,
                HandsCount = psd.GetHandsCount(gameType.Id),
                GameTypeOption = gameType,
                GameTypeStatData = psd.GetGameTypeDataFull(gameType.Id),
                NoteGroups = context.NoteGroups,
                CurrentHand = currentHand,
                PlayerInHand = currentHand?.FindPlayer(psd.Player.Nickname),
                PlayerNotes = notes,
                FilterIdsWithNotes = notes?.GetFilterIdsWithNotes()
            };

            // ToList takes a snapshot because closing a window removes it from
            // Application.Current.Windows. Pinned main popups stay open.
            foreach (Window window in Application.Current.Windows.OfType<Window>().Where(x => PopupHelper.GetIsMainPopup(x) && !PinableWindowHelper.GetIsPinned(x)).ToList())
            {
                window.Close();
            }

            Window popup = ManualPopupHelper.OpenMainPopup(data, context, popupProfile);
            // When OpenMainPopup gives null, no view model is built.
            if (popup != null)
            {
                var viewModel = new MainPopupViewModel { Data = data, Context = context, Nickname = nickname, HandsString = data.HandsCount.ToString() };
                viewModel.SwitchGametypeProfileDialog = new SwitchGametypeProfileDialogViewModel<PopupProfile>(gameType, popupProfile.Id, viewModel);
                viewModel.ColorMarkerDialog = new ColorMarkerDialogViewModel(player);
                popup.DataContext = viewModel;
            }
        }
    }
}

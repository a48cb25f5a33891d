/*
 * Backs the main statistics popup. It holds the view data and context, exposes bindable nickname
 * and hands text, and offers two commands that toggle between the shown player's statistics and
 * the hero's. Every switch ends in StatisticsPopupService.ReopenMainPopup with this model, a game
 * type, a profile id and a hero-mode flag, rather than updating the popup in place. This includes
 * profile and game-type changes reported through ISwitchProfileDialogObserver. The commands read
 * Data and Context, so both must be set before any command runs.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    public class MainPopupViewModel : ObservableObject, ISwitchProfileDialogObserver
    {
        private StatisticsViewData _data;
        private StatisticsViewContext _context;
        private string _nickname;
        private string _handsString;

        private ColorMarkerDialogViewModel _colorMarkerDialog;
        private SwitchGametypeProfileDialogViewModel<PopupProfile> _switchGametypeProfileDialog;

        /// <summary>
        /// This setter raises no change notification, so bindings only see a replaced value when
        /// they read the property again.
        /// </summary>
        public StatisticsViewData Data
        {
            get => _data;
            set => _data = value;
        }

        public StatisticsViewContext Context
        {
            get => _context;
            set => _context = value;
        }

        public string Nickname
        {
            get => _nickname;
            set
            {
                _nickname = value;
                RaisePropertyChanged("Nickname");
            }
        }

        public string HandsString
        {
            get => _handsString;
            set
            {
                _handsString = value;
                RaisePropertyChanged("HandsString");
            }
        }

        public ColorMarkerDialogViewModel ColorMarkerDialog
        {
            get => _colorMarkerDialog;
            set
            {
                _colorMarkerDialog = value;
                RaisePropertyChanged("ColorMarkerDialog");
            }
        }

        public SwitchGametypeProfileDialogViewModel<PopupProfile> SwitchGametypeProfileDialog
        {
            get => _switchGametypeProfileDialog;
            set => _switchGametypeProfileDialog = value;
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand. It can execute only outside hero
        /// mode, which is the reverse of SwitchBackToPlayersStats.
        /// </summary>
        public ICommand SwitchToHerosStatisticsMode
        {
            get
            {
                return new RelayCommand(() =>
                   {
                       // For a PokerMaster player the hero comes from the current hand. A
                       // PokerMaster hand uses its own heroname; a hand from any other room uses
                       // the configured name for that room. With no current hand, HeroPlayer is
                       // left as it was.
                       if (Data.Player.Room == Rooms.PokerMaster)
                       {
                           if (Data.CurrentHand != null)
                           {
                               if (Data.CurrentHand.Room == Rooms.PokerMaster)
                               {
                                   if (Data.CurrentHand.Heroname != null)
                                       Context.HeroPlayer = Data.CurrentHand.Heroname.ToNicknameRoom(Rooms.PokerMaster);
                               }
                               else
                               {
                                   // The heroname configured for the room is preferred, and the
                                   // single heroname from ConfigHeronames is the fallback.
                                   Context.HeroPlayer = (ConfigRooms.I.GetHeroname(Data.CurrentHand.Room)
                                                        ?? ConfigHeronames.I.GetSingleHeroname(Data.CurrentHand.Room)).ToNicknameRoom(Data.CurrentHand.Room);
                               }
                           }
                       }
                       else
                       {
                           // Without a current hand (a popup opened from the players list) the
                           // player's own room is used.
                           var room = Data.CurrentHand?.Room ?? Data.Player.Room;
                           Context.HeroPlayer = (ConfigRooms.I.GetHeroname(room)
                                                ?? ConfigHeronames.I.GetSingleHeroname(room)).ToNicknameRoom(room);
                       }

                       // If HeroPlayer still equals the default NicknameRoom, no hero was
                       // resolved. Only a warning is logged and the popup is not reopened.
                       if (Equals(Context.HeroPlayer, default(NicknameRoom)))
                       {
                           LogSessions.Main.LogWarning("Can't determine heroname to switch to statistcs mode");
                           return;
                       }

                       // Keeps the current game type and profile and passes true, where the back
                       // command passes false.
                       StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, true);
                   }, () =>
                   {
                       return !Context.IsHerosStatisticsMode;
                   });
            }
        }

        public ICommand SwitchBackToPlayersStats
        {
            get
            {
                return new RelayCommand(() => 
                {
                    // Reopens with the same game type and profile and the flag set to false.
                    StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, false);
                }, 
                () => 
                {
                    return Context.IsHerosStatisticsMode;
                });
            }
        }

        /// <summary>
        /// The chosen profile id is written to the game type option and saved before reopening, so
        /// it persists. RequiresProfilesDialog is set to true in the same save.
        /// </summary>
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            gameType.PopupProfileId = profileId;
            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();

            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, false);
        }

        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // The game type goes to the front of the recent list only if no equal entry exists
            // yet; an existing entry keeps its position.
            if (!ConfigGameTypes.I.PreviousGameTypesInPopup.Any(x => x.Equals(gameType)))
                ConfigGameTypes.I.PreviousGameTypesInPopup.InsertAndRefresh(0, gameType);

            // The configuration is saved even when the list did not change.
            ConfigGameTypes.I.Save();
            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, false);
        }
    }
}

using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told when the user picks another profile or game type in the switch dialog.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);
        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }

    /// <summary>
    /// The dialog that switches the profile (T: HudProfile or PopupProfile) of the shown game type, or
    /// the game type shown with the current profile.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly ISwitchProfileDialogObserver _observer;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            GameType = gameType;
            ProfileId = profileId;
            _observer = observer;
            SwitchProfileCommand = new RelayCommand<T>(x => _observer.OnProfileSwitched(GameType, x.Id), x => x != null && x.Id != ProfileId);
            SwitchGameTypeCommand = new RelayCommand<GameTypeOption>(x => _observer.OnGameTypeSwitched(x, ProfileId), x => x != null && x != GameType);
        }

        public GameTypeOption GameType { get; }
        public int ProfileId { get; }
        public List<T> Profiles => Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>();
        public List<GameTypeOption> GameTypes => ConfigGameTypes.I.GameTypes;
        public ICommand SwitchProfileCommand { get; }
        public ICommand SwitchGameTypeCommand { get; }
    }
}

/*
 * Backs the HUD's table menu. HudMenuView only loads its XAML. HudMenuViewModel exposes the popup
 * and HUD-lock switches, the profile switch dialog and a command that lists recent hands at the
 * table. The switches start from ConfigHudGeneral and write back to it when set. The command and
 * its enable check both fetch the table's hands from IHandsOnTableProvider by the stored window
 * handle, then filter them with CanShowLastHand.
 */
namespace ZenreVex.Hud;

using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using global::Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Microsoft.ApplicationInsights;

/// <summary>
/// Interaction logic for HudMenuView.xaml
/// </summary>
public partial class HudMenuView : UserControl
{
    public HudMenuView()
    {
        InitializeComponent();
    }
}


public class HudMenuViewModel : ObservableObject
{
    #region Declare Fields

    private IntPtr tableHwnd;
    private bool isPopupsDisabled;
    private bool isHudLocked;
    private SwitchGametypeProfileDialogViewModel<HudProfile> switchDialog;

    #endregion

    /// <summary>
    /// tableHwnd picks the table whose hands the command lists. The two flags are copied from
    /// config once here, so config changes made elsewhere later do not update these fields.
    /// </summary>
    public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver switchProfileDialogObserver, IntPtr tableHwnd)
    {
        this.tableHwnd = tableHwnd;
        this.isPopupsDisabled = ConfigHudGeneral.I.DisablePopups;
        this.isHudLocked = ConfigHudGeneral.I.IsHudLocked;
        this.switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, switchProfileDialogObserver);
    }

    #region Properties

    public IntPtr TableHwnd
    {
        get => this.tableHwnd;
        set => this.tableHwnd = value;
    }

    public bool IsPopupsDisabled
    {
        get => this.isPopupsDisabled;
        set
        {
            this.isPopupsDisabled = value;
            // Saves only when the value differs from the stored setting, whereas IsHudLocked saves
            // on every set.
            if (ConfigHudGeneral.I.DisablePopups != value)
            {
                ConfigHudGeneral.I.DisablePopups = value;
                ConfigHudGeneral.I.Save();
            }

            this.RaisePropertyChanged(nameof(this.IsPopupsDisabled));
        }
    }

    public bool IsHudLocked
    {
        get => this.isHudLocked;
        set
        {
            this.isHudLocked = value;
            ConfigHudGeneral.I.IsHudLocked = value;

            ConfigHudGeneral.I.Save();
            this.RaisePropertyChanged(nameof(this.IsHudLocked));
        }
    }

    public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
    {
        get => this.switchDialog;
        set
        {
            this.switchDialog = value;
            this.RaisePropertyChanged(nameof(this.SwitchDialog));
        }
    }

    /// <summary>
    /// A new RelayCommand is built on each read of this property.
    /// </summary>
    public ICommand ShowLastHandsCommand => new RelayCommand(ShowLastHands, CanShowLastHands);

    #endregion

    #region Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowLastHands()
    {
        // Keeps the first 50 hands that pass CanShowLastHand, each viewed for that hand's hero.
        // They open in a window capped at 500 units high, placed at the mouse.
        HandListWindow handListWindow = new HandListWindow(Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(tableHwnd).Where(CanShowLastHand).Take(50).Select(x => HandViewProps.Create(x).Player(x.Heroname).Build()).ToList()) {MaxHeight = 500};
        handListWindow.SetOpenInCenterMouse().Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanShowLastHand(Hand hand)
    {
        if (hand.IsTourney)
            return true;

        if (hand.HasShowDown)
            return true;

        // A cash hand without showdown qualifies on either of two conditions: the first action
        // whose amount exceeds 4 big blinds, or the second non-fold action. Amounts are checked
        // before folds are skipped, so a 10 bet at a big blind of 2 (ratio 5) qualifies. Fold,
        // fold, raise 6 at a big blind of 2 gives ratio 3 and one non-fold action, so that hand is
        // hidden.
        var hasAction = false;
        foreach (var action in hand.GetAllActions())
        {
            if (action.Amount / hand.BBAmount > 4)
            {
                return true;
            }

            if (action.Type is ActionTypes.Fold)
                continue;

            if (hasAction)
                return true;

            hasAction = true;
        }

        return false;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanShowLastHands()
    {
        var lastHandsOnTable = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(tableHwnd);
        // A null list disables the command instead of reaching Any.
        if (lastHandsOnTable == null)
            return false;
        return lastHandsOnTable.Any(this.CanShowLastHand);
    }

    #endregion
}

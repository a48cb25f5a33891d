using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The logical tree of the player's main statistics popup: a tab per stat page of the profile,
    /// each holding the page's items built from the player's data.
    /// </summary>
    public class MainPopupLogical : PopupViewLogical
    {
        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
        {
            Popup = popupProfile.Popup;
            foreach (StatPage statPage in Popup.StatPages)
            {
                var tabItem = new TabItemLogical { Header = statPage.Name };
                var statPageView = new StatPageViewLogical { Header = statPage.Name };
                foreach (StatPageItem statPageItem in statPage.StatPageItems)
                {
                    statPageView.AddLogicalChild(new StatPageItemViewLogical(statPageItem, data, context, default(Hud.HudDeltaParams)));
                }
                tabItem.AddLogicalChild(statPageView);
                AddLogicalChild(tabItem);
            }
        }
    }
}

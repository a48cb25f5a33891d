namespace ZenreVex.DataView
{
    /// <summary>
    /// Where a statistics view is shown, which decides the settings it reads (HUD or popup).
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud;
    }
}

namespace ZenreVex.DataView
{
    /// <summary>
    /// Detection of preflop charts for the statistics views; the views take the registered one.
    /// </summary>
    public class PreflopChartsDetectionManager
    {
    }
}

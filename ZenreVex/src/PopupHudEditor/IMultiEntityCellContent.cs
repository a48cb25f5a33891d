namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content that shows a stat of an entity (filter, badge, expression).
    /// </summary>
    public interface IMultiEntityCellContent
    {
    }
}

/*
 * Contract for adding a table with the given numbers of columns and rows.
 */
namespace ZenreVex.PopupHudEditor
{
    public interface IAddTable
    {
        void AddTable(int columns, int rows);
    }
}

namespace ZenreVex.Common
{
  public partial class SerializableThickness
  {
    /// <summary>
    /// Same side order as Thickness: left, top, right, bottom.
    /// </summary>
    public SerializableThickness(double left, double top, double right, double bottom)
    {
      this.Left = left;
      this.Top = top;
      this.Right = right;
      this.Bottom = bottom;
    }
  }
}

namespace ZenreVex.Common
{
  /// <summary>
  /// A change of position (X, Y) and size (Width, Height).
  /// </summary>
  public partial class DeltaSize
  {
    public DeltaSize(double x, double y, double width, double height)
    {
      this.X = x;
      this.Y = y;
      this.Width = width;
      this.Height = height;
    }
  }
}

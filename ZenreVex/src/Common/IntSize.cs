/*
 * Holds an integer width and height as public mutable fields on a reference type.
 */
namespace ZenreVex.Common
{
  public class IntSize
  {
    public int Width;
    public int Height;
  }
}

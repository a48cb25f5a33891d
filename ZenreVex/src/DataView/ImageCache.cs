namespace ZenreVex.DataView
{
	/// <summary>
	/// The images (badge pictures) views share, registered in Workflow.
	/// </summary>
	public class ImageCache
	{
	}
}

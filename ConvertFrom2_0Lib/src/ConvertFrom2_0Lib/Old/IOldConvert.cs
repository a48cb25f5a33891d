namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// An object read from a 2.0 file that builds its counterpart of the current model.
	/// </summary>
	public interface IOldConvert<TNew>
	{
		TNew Convert();
	}
}

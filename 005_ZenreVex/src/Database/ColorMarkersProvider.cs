using ZenreVex.Database.Repository;

namespace ZenreVex.Database
{
	/// <summary>
	/// The colour markers set on players.
	/// </summary>
	public interface IColorMarkersProvider
	{
	}

	/// <summary>
	/// The colour markers set on players, kept in their repository.
	/// </summary>
	public class ColorMarkersProvider : IColorMarkersProvider
	{
		public ColorMarkersProvider(ColorMarkersRepository repository, IRegHelper regHelper)
		{
		}
	}
}

using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	public interface IVerifyTableTitle
	{
		/// <summary>
		/// Whether the table title read fits the hand (stakes, game).
		/// </summary>
		bool IsValid(TableTitleData data, Hand hand);
	}
}

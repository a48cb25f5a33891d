using ZenreVex.Model;
using Xunit;

namespace CalsaLia.Tests.Model
{
	public class DisplayOptionsTests
	{
		[Fact]
		public void ReplaceOptionsTakesTheIncomingFlagsAndClearsTheirOppositesHere()
		{
			var current = new DisplayOptions { HandHasNotStraddle = true, IsFish = true };
			var incoming = new DisplayOptions { HandHasStraddle = true, IsReg = true };

			current.ReplaceOptions(incoming);

			Assert.True(current.HandHasStraddle);
			Assert.False(current.HandHasNotStraddle);
			Assert.True(current.IsReg);
			Assert.False(current.IsFish);
		}
	}
}

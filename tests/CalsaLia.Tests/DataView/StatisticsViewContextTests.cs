using System.Collections.Generic;
using System.IO;
using CalsaLia;
using ClientServerCommon;
using ProtoBuf;
using ZenreVex.DataView;
using Xunit;

namespace CalsaLia.Tests.DataView
{
	public class StatisticsViewContextTests
	{
		[Fact]
		public void OnlyPacksTheLicenceListsArePurchased()
		{
			// LicenseProvider holds static state, so the finally block puts these values back for
			// other tests.
			var answer = LicenseProvider.LicenseInfoAnswer;
			var decryptor = LicenseProvider.Decryptor;
			try
			{
				var context = new StatisticsViewContext();
				LicenseProvider.LicenseInfoAnswer = null;
				// Without a licence answer, no pack counts as purchased.
				Assert.False(context.IsPackPurchased("7"));

				byte[] key = new byte[16], iv = new byte[16];
				var stream = new MemoryStream();
				Serializer.Serialize(stream, new SubscriptionInfo { PurchasedPacksIds = new List<string> { "7" } });
				// The decryptor needs the same key and IV the subscription info was encrypted
				// with.
				LicenseProvider.Decryptor = new Decryptor(key, iv);
				LicenseProvider.LicenseInfoAnswer = new LicenseInfoAnswer { EncryptedSubscriptionInfo = SymmetricCryptHelper.Encrypt(stream.ToArray(), key, iv) };

				Assert.True(context.IsPackPurchased("7"));
				Assert.False(context.IsPackPurchased("8"));
			}
			finally
			{
				LicenseProvider.LicenseInfoAnswer = answer;
				LicenseProvider.Decryptor = decryptor;
			}
		}
	}
}

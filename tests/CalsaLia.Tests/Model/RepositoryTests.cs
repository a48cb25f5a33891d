using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Model;

namespace CalsaLia.Tests.Model
{
	/// <summary>
	/// Shares the "CurrentDirectory" collection with the other tests that change the process-wide
	/// current directory, so xUnit runs them one after another and not in parallel.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class RepositoryTests
	{
		[Fact]
		public void FilterIsSavedToItsFolderAndFoundByIdAfterALoad()
		{
			// Repository paths are resolved from the current directory, so the test switches it to
			// a fresh temporary directory and puts the old one back afterwards.
			var cwd = Environment.CurrentDirectory;
			var dir = Directory.CreateTempSubdirectory().FullName;
			try
			{
				Environment.CurrentDirectory = dir;
				Workflow.RegisterInstance(new Repository<Filter>().Load());
				// The first entity saved into an empty repository gets Id 1, and the next one gets
				// 2.
				var filter = new Filter { Name = "3bet pots", HandOptions = { [HandOptionParameters.MaxBb] = 100 } }.SaveEntity();
				new Filter { Name = "Other" }.SaveEntity();
				// Neither stray file may show up after the reload: one has the wrong extension,
				// and "9" has the filter extension but does not hold a filter. The count of 2
				// below depends on both being skipped.
				File.WriteAllText(Path.Combine(PathsProvider.GetAbsoluteDir<Filter>(), "notes.txt"), "not a filter");
				File.WriteAllText(Path.Combine(PathsProvider.GetAbsoluteDir<Filter>(), "9" + PathsProvider.GetExtension<Filter>()), "not a filter either");

				Assert.Equal(1, filter.Id);
				// A filter is stored as Config/Filters/<id>.flt under the current directory.
				Assert.Equal("3bet pots", new SaveLoadObjectProto().LoadObject<Filter>(Path.Combine(dir, "Config", "Filters", "1.flt")).Name);
				// A freshly loaded repository is registered so the lookups below read the filters
				// from disk and not from the instance that saved them.
				Workflow.RegisterInstance(new Repository<Filter>().Load());
				Assert.Equal(100, 1.GetFilter().HandOptions[HandOptionParameters.MaxBb]);
				Assert.Equal("Other", 2.GetEntity<Filter>().Name);
				Assert.Equal(2, Workflow.Get<Repository<Filter>>().ListObjects.Count);
			}
			finally
			{
				// The old directory is restored before the delete, because on Windows a directory
				// that is still the working directory may fail to delete.
				Environment.CurrentDirectory = cwd;
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void SymmetricCryptHelperRoundTripsAndAWrongKeyFails()
		{
			var data = Encoding.UTF8.GetBytes("a locked popup profile");
			var encrypted = SymmetricCryptHelper.Encrypt(data, PacksProvider.Key, PacksProvider.IV);

			Assert.NotEqual(data, encrypted);
			Assert.Equal(data, SymmetricCryptHelper.Decrypt(encrypted, PacksProvider.Key, PacksProvider.IV));
			// A 32-byte SHA-256 digest stands in as a key that differs from the real one.
			// ThrowsAny also accepts types derived from CryptographicException.
			Assert.ThrowsAny<CryptographicException>(() => SymmetricCryptHelper.Decrypt(encrypted, SHA256.HashData(data), PacksProvider.IV));
		}
	}
}

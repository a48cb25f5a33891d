using System.IO;
using System.Linq;
using ZenreVex.Config;

namespace ZenreVex
{
	/// <summary>
	/// A step that runs on the first start of the version that brings it; it returns whether it did
	/// any work, and only a step that did is recorded and not run again.
	/// </summary>
	public interface IFirstRunUpdate
	{
		bool Run();
	}

	/// <summary>
	/// Runs each first-start step that has not run on this installation and records the name of
	/// each one that did its work in Config\updates.txt.
	/// </summary>
	public static class UpdateFirstRunner
	{
		public static void Run(IFirstRunUpdate update)
		{
			var file = Path.Combine(Directories.Config, "updates.txt");
			var name = update.GetType().Name;
			if (File.Exists(file) && File.ReadAllLines(file).Contains(name))
				return;
			if (!update.Run())
				return;
			Directory.CreateDirectory(Directories.Config);
			File.AppendAllLines(file, new[] { name });
		}
	}
}

using System.IO;
using System.Linq;
using ZenreVex.Config;

namespace ZenreVex
{
	/// <summary>
	/// A step that runs once, on the first start of the version that brings it.
	/// </summary>
	public interface IFirstRunUpdate
	{
		void Run();
	}

	/// <summary>
	/// Runs each first-start step that has not run on this installation and records its name in
	/// Config\updates.txt.
	/// </summary>
	public static class UpdateFirstRunner
	{
		public static void Run(IFirstRunUpdate update)
		{
			var file = Path.Combine(Directories.Config, "updates.txt");
			var name = update.GetType().Name;
			if (File.Exists(file) && File.ReadAllLines(file).Contains(name))
				return;
			update.Run();
			Directory.CreateDirectory(Directories.Config);
			File.AppendAllLines(file, new[] { name });
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common.Providers;

namespace ZenreVex
{
	/// <summary>
	/// Asks the licence server where the update is, downloads it into the temporary folder and starts it.
	/// </summary>
	public static class UpdateHelper
	{
		public static async Task DownloadAndUpdate(DownloadProgressObserver observer)
		{
			// The version answer's links are read before UpdateUrl is used on the next line, so
			// the download follows what the server has just sent.
			ExternalUrlProvider.ReadLinksFromVersionInfo(await Workflow.Get<EncryptedMessageSender>().RequestUntilConnectedAsync(
				new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString }, null));
			var url = ExternalUrlProvider.UpdateUrl;
			// The file name comes from the URL path without its query, so "…/setup.exe?x=1" gives
			// "setup.exe" in the temporary folder. File.Create below overwrites any file already
			// there with that name.
			var file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
			// ResponseHeadersRead streams the body instead of buffering the whole installer in
			// memory.
			using (var http = new HttpClient())
			using (var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
			{
				response.EnsureSuccessStatusCode();
				// ContentLength is null when the server sends no length, and the observer then
				// gets a null total.
				var total = response.Content.Headers.ContentLength;
				using (var input = await response.Content.ReadAsStreamAsync())
				using (var output = File.Create(file))
				{
					var buffer = new byte[81920];
					long done = 0;
					int read;
					while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						await output.WriteAsync(buffer, 0, read);
						observer.OnProgress(done += read, total);
					}
				}
			}
			// This runs only after the output stream is disposed, so the file is complete and
			// closed. UseShellExecute lets the shell open it by its type.
			Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
		}
	}
}

/*
 * Runs an Npgsql command as soon as the proxy is built and exposes its reader. On dispose, the
 * command is cancelled if rows are still left; otherwise the reader is closed normally.
 */
using System;
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
	public class CancelableDataReaderProxy : IDisposable
	{
		public readonly NpgsqlDataReader Dr;
		private readonly NpgsqlCommand _cmd;

		/// <summary>
		/// Executes the command and exposes its reader as Dr.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CancelableDataReaderProxy(NpgsqlCommand cmd)
		{
			_cmd = cmd;
			Dr = cmd.ExecuteReader();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Read consumes one row; true means the result was not fully read, so the command is
			// cancelled before closing, and any exception in that branch is swallowed.
			if (Dr.Read())
			{
				try
				{
					_cmd.Cancel();
					_cmd.Dispose();
					Dr.Close();
				}
				catch (Exception)
				{ }
			}
			else
			{
				Dr.Close();
				_cmd.Dispose();
			}
		}
	}
}

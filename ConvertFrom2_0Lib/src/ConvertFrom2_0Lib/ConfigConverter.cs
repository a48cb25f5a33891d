using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ConvertFrom2_0Lib.Old;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ConvertFrom2_0Lib
{
	public class ConfigConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TNew ConvertConfig<TOld, TNew>(string relativePath, ISaveLoadObjectService iLoadObjectService = null) 
			where TOld : IOldConvert<TNew> where TNew:SingleFileObject<TNew>, new()
		{
			try
			{
				// A missing old file is not an error. The caller gets null, and nothing is written
				// or deleted.
				if(!File.Exists(Environment.CurrentDirectory + relativePath))
					return null;
				var loadService = iLoadObjectService;
				// XML is the default reader. Callers pass another service when the old file has a
				// different format, as betSizing does with protobuf.
				if (iLoadObjectService == null) loadService = new SaveLoadObjectXML();
				var oldconfig = loadService.LoadObject<TOld>(Environment.CurrentDirectory + relativePath);
				var newConfig = oldconfig.Convert();
				// The old file is removed only after the new config has been saved. A failure
				// before that leaves it in place so the conversion can run again.
				newConfig.Save();
				FileHelper.RemoveIfExists(Environment.CurrentDirectory + relativePath);
				return newConfig;
			}
			catch (Exception exc)
			{
				// Every failure is logged and turned into null, so one bad config does not stop
				// the other conversions.
				LogSessions.Main.LogException($"Error when convert {typeof (TOld)} to {typeof (TNew)} from \n{relativePath}", exc);
				return null;
			}
		}

		#region colorMarkers

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ZenreVex.Config.ConfigColorMarkers ConvertConfigColorMarkers()
		{
			return ConvertConfig<Old.ConfigColorMarkers, ZenreVex.Config.ConfigColorMarkers>(@"\Config\colorMarkers.cg");
		}

		#endregion
	}
}

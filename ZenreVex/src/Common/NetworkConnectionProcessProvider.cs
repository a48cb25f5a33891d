using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Maps a connection's endpoints to the id of its owning process, keeping the Process object so
    /// a reused id can be detected.
    /// </summary>
    public class NetworkConnectionProcessProvider : INetworkConnectionProcessProvider
    {
        #region cache
        public class NetworkConnectionProcessInfo
        {
            public Process Process;
            public IPPort Source;
            public IPPort Destination;
            public int ProcessId => Process.Id;
        }

        private readonly Session _logger;
        private readonly List<NetworkConnectionProcessInfo> _cache = new List<NetworkConnectionProcessInfo>();
        #endregion
        private readonly object _syncRoot = new object();
        private Dictionary<int, int> _processIds;
        private List<LocalIPConnection> _localConnections = new List<LocalIPConnection>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetProcessId(IPEndPoint source, IPEndPoint destination)
        {
            lock (_syncRoot)
            {
                // A match needs both endpoints in the same direction; the reversed pair is a
                // separate cache entry.
                NetworkConnectionProcessInfo processId = _cache.FirstOrDefault(x => x.Destination.Equals(destination) && x.Source.Equals(source));
                // A stale entry drops every cached item and connection for that id, forcing a
                // fresh netstat lookup.
                if (processId != null && !IsProcessValid(processId))
                {
                    RemoveFromCache(processId.ProcessId);
                    processId = null;
                }
                if (processId == null)
                {
                    // If LoadProcessId or GetProcessById throws, nothing is added and the
                    // exception reaches the caller.
                    _cache.Add(processId = new NetworkConnectionProcessInfo { Source = new IPPort(source), Destination = new IPPort(destination), Process =Process.GetProcessById(LoadProcessId(source,destination))});
                }                
                return processId.ProcessId;
            }
        }
        #region publicmethods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveFromCache(int processId)
        {
            lock (_syncRoot)
            {
                // Both lists are cleared so the next lookup for this process reruns netstat.
                _cache.RemoveAll(x => x.ProcessId == processId);
                _localConnections.RemoveAll(x => x.ProcessId == processId);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsProcessValid(NetworkConnectionProcessInfo a)
        {
            bool dontHasChildProcesses;
            try
            {
                // Compares the name now behind the id with the cached one; a different name means
                // the id was reused. Any failure, such as an exited process, counts as invalid.
                if (System.Diagnostics.Process.GetProcessById(a.ProcessId).ProcessName == a.Process.ProcessName)
                {
                    dontHasChildProcesses = true;
                }
                else
                {
                    dontHasChildProcesses = false;
                }
            }
            catch (Exception e)
            {
                _logger?.LogException("Failed to verify process. Probably the cached process has been closed.", e);
                dontHasChildProcesses = false;
            }
            return dontHasChildProcesses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LoadProcessId(IPEndPoint source, IPEndPoint destination)
        {
            // Monitor locks are reentrant, so calling this from GetProcessId while holding the
            // lock is allowed.
            lock (this._syncRoot)
            {
                LocalIPConnection local = this._localConnections.FirstOrDefault((LocalIPConnection x) => x.Connects(source, destination));
                // netstat runs only on a miss or a zero PID, and its result replaces the whole
                // list.
                if (local == null || local.ProcessId == 0)
                {
                    this._localConnections = new LocalConnectionsProvider().GetLocalConnectionsList().ToList();
                    // Only entries with both ports nonzero are logged, leaving out listening
                    // sockets.
                    LogSessions.Main.LogString("LocalConnections", this._localConnections.Where((LocalIPConnection x) => x.OuterAddress.Port != 0 && x.LocalAddress.Port != 0).AggregateToStr(x => x.ToString(), "\n"));
                    local = this._localConnections.FirstOrDefault((LocalIPConnection x) => x.Connects(source, destination));
                }
                if (local == null)
                {
                    throw new InvalidOperationException(string.Format("Failed to find local ip connection for source={0} and destination = {1}", source, destination));
                }
                // A zero PID that survives a refresh is reported as an error rather than returned.
                if (local.ProcessId == 0)
                {
                    throw new InvalidOperationException(string.Format("ProcessId is 0 for local ip connection for source={0} and destination = {1}", source, destination));
                }
                LogSessions.Main.LogMessage($"ProcessId ={local.ProcessId} found for connection from {source} to {destination}");
                return local.ProcessId;
            }
        }
    }
}

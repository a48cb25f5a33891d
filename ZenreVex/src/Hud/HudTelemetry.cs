using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Telemetry;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Describes the HUD's tables for telemetry: how many are open and the room most of them are in.
    /// </summary>
    public static class HudTelemetry
    {
        public static Dictionary<string, string> GetProperties()
        {
            var tables = Workflow.Get<HudManager>()?.TableHudManagers?.Values.ToList() ?? new List<TableHudManager>();
            return new Dictionary<string, string>
            {
                { "Open tables count", tables.Count.ToString() },
                { TeleMetrics.MainRoom, tables.GroupBy(x => x.Room).OrderByDescending(x => x.Count()).FirstOrDefault()?.Key.ToString() }
            };
        }
    }
}

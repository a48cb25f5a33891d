using System.Linq;
using System.Reflection;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Programs beside a poker client (table captions, tools) whose messages carry dynamic hand
    /// data.
    /// </summary>
    public enum SideSoftware
    {
        StarsHelper,
        SessionLord,
        StarsCaption,
        TableOptimizer,
        PartyCaption,
        IPokerTools,
        PacificCaption,
        PacificCaption2,
        WPNTools,
        MPNTools,
        FullTiltCaption,
        /// <summary>
        /// No program beside the client: the hand was captured live from the client's traffic.
        /// </summary>
        LiveCapture
    }

    public static class SideSoftwareExtensions
    {
        /// <summary>
        /// The room whose [SideSoftware] lists it; Unrecognized when none does.
        /// </summary>
        public static Rooms ToRoom(this SideSoftware sideSoftware) =>
            RoomsHelper.AllRooms.FirstOrDefault(x => typeof(Rooms).GetField(x.ToString())?.GetCustomAttribute<SideSoftwareAttribute>()?.SideSoftwares.Contains(sideSoftware) == true);

        public static bool IsPacific(this SideSoftware sideSoftware) => sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.PacificCaption2;

        /// <summary>
        /// Caption readers send the window handle in hex and amounts in cents.
        /// </summary>
        public static bool IsCaption(this SideSoftware sideSoftware) => sideSoftware.ToString().Contains("Caption");

        /// <summary>
        /// The capitals and digits of the name: StarsHelper gives SH.
        /// </summary>
        public static string ToAbbr(this SideSoftware sideSoftware) => string.Concat(sideSoftware.ToString().Where(x => char.IsUpper(x) || char.IsDigit(x)));
    }
}

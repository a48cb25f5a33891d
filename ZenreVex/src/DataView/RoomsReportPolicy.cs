/*
 * Groups each hand's report data by its room for the Rooms report.
 */
using ZenreVex.DataModel;
using System.Security.Cryptography;
using System.Windows;
using ZenreVex.Database;
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;
using ZenreVex.Model;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class RoomsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Room;
        }
    }
}

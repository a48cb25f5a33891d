using ProtoBuf;
using Common;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        [ProtoMember(1)]
        public int ReportPopupProfileId;

        private static ConfigRangeResearch _i;

        /// <summary>
        /// Loaded from file on first access and cached; later reads return the same instance.
        /// </summary>
        public static ConfigRangeResearch I => _i ?? (_i = new ConfigRangeResearch().Load());
    }
}

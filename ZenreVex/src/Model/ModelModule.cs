using System.Linq;
using ClientServerCommon;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.RangeResearch;
using Workflow = global::Common.Workflow;

namespace ZenreVex.Model
{
    /// <summary>
    /// Loads the saved entities into repositories registered in the Workflow.
    /// </summary>
    public class ModelModule
    {
        public void Initialize()
        {
            Register<Filter>();
            Register<FilterGroup>();
            Register<StatPage>();
            Register<HudProfile>();
            Register<PopupProfile>();
            Register<PlayerTypeProfile>();
            Register<ExpressionStat>();
            Register<Badge>();
            Register<PlayerAlias>();
            Register<RangeReport>();
            Register<Template<BorderOptions>>();
            Register<Template<FontOptions>>();
            Register<Template<CellBackground>>();
        }

        private static void Register<T>() where T : MultiEntity
        {
            Workflow.RegisterInstance(new Repository<T>().Load());
        }

        /// <summary>
        /// Builds the protobuf serializers of the entity hierarchy before any is read or written.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            Serializer.PrepareSerializer<ProtoObject>();
        }

        /// <summary>
        /// Drops from the repository the entities that must disappear unless their pack was
        /// purchased.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            var purchased = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.PurchasedPacksIds;
            repository?.ListObjects.Where(x => x.IsLocked && x.ShouldBeRemovedIfNotPurchased && purchased?.Contains(x.PackId) != true).ToList().ForEach(repository.Remove);
        }
    }
}

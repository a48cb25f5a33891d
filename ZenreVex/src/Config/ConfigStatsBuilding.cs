/*
 * Stats-building settings persisted with protobuf and loaded once, on first access to I. Its
 * attributes link it to ConfigStatsBuildingViewModel.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
   [Serializable]
   [ViewModel(typeof(ConfigStatsBuildingViewModel))]
   [ProtoContract]
   [AutoView]
   [ConfigAttribute]
   public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
   {
      private static ConfigStatsBuilding _instance;
      /// <summary>
      /// With IsRequired, protobuf-net writes these fields even at their default false or 0.
      /// </summary>
      [ProtoMember(1, IsRequired = true)]
      public bool AutoHeroIsFishOr1RegLeft;
      [ProtoMember(2, IsRequired = true)]
      public int MaxBreakDuringSessionMin;
      [ProtoMember(3)]
      public bool ExcludePlayMoneyHandsFromStats;

      public static ConfigStatsBuilding I
      {
         get { return _instance ?? (_instance = new ConfigStatsBuilding().Load()); }
      }
   }
}

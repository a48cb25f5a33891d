   using System;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Config
{
   [Serializable]
   [ProtoContract]
   public class ConfigBetaSerial : SingleFileObject<ConfigBetaSerial>
   {
      private static ConfigBetaSerial _instance;
      [ProtoMember(1)]
      public string BetaSerial;

      /// <summary>
      /// Loaded from its file once on first access and reused afterwards.
      /// </summary>
      public static ConfigBetaSerial I
      {
         get { return _instance ?? (_instance = new ConfigBetaSerial().Load()); }
      }
   }
}

/*
 * Stores currency conversion ratios and the main currency as a lazily loaded singleton. The static
 * MainUnits mirrors the main currency as amount units and is recomputed whenever a
 * SingletonChanged event for this type is published.
 */
using System;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
   [ProtoContract]
   public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
   {
      [ProtoMember(1)]
      public double EuroToUsdRatio {get; set;}
      [ProtoMember(2)]
      public double PountToUsdRatio {get; set;}
      [ProtoMember(3)]
      public Currencies MainCurrency {get; set;}
      [ProtoMember(4)]
      public double YuanToUSDRatio {get; set;}
      
      public static AmountUnits MainUnits;
      
      static ConfigCurrencies()
      {
         MainUnits = I.MainCurrency.ToAmountUnits();
         Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigCurrencies>>().Subscribe(cfg => MainUnits = I.MainCurrency.ToAmountUnits());
      }

      private static ConfigCurrencies _i;
      public static ConfigCurrencies I
      {
         get { return _i ?? (_i = new ConfigCurrencies().Load()); }
      }
   }
}

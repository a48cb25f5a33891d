/*
 * Turns a recorded live hand's action stream into a parsed Hand. It verifies the input, builds the
 * hand from its start record and then walks the actions in order. Each deal opens a new street
 * block, and bets and calls go into the block opened most recently. Shown cards and summary
 * records fill in players' cards and winnings, and the hand is then processed with a registered
 * reg helper or a fallback.
 */
using System;
using System.Diagnostics;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Stats;
using JalriVo.LiveActions;

namespace ZenreVex.Live {
  public class LiveActionsToHandConverter : ILiveHandActionsConverter, IConverter<LiveHandActions, ZenreVex.ParseAndProcess.Hand> {
    public ZenreVex.ParseAndProcess.Hand Convert(LiveHandActions liveHandActions) {
      if (liveHandActions == null) throw new ArgumentNullException("liveHandActions");

      liveHandActions.Verify();

      // The preflop block is created before the loop, so any actions that come before the first
      // deal are recorded under preflop.
      ZenreVex.ParseAndProcess.StreetData streetData = null;
      var hand = ZenreVex.ParseAndProcess.Hand.FromStartHandLive(liveHandActions.StartHandLive);
      streetData = new ZenreVex.ParseAndProcess.StreetData() { Street = ZenreVex.Poker.Streets.Preflop };
      hand.StreetDatas = new System.Collections.Generic.List<ZenreVex.ParseAndProcess.StreetData> { streetData };

      foreach (var liveAction in liveHandActions.Actions) {
        if (liveAction is JalriVo.DealLive) {
          var dealLive = (JalriVo.DealLive)liveAction;
          streetData = new ZenreVex.ParseAndProcess.StreetData() {
            Street = dealLive.Street.ToStreets(),
            StreetBoardCards = dealLive.StreetCards.ReadCards()
          };
          hand.StreetDatas.Add(streetData);
          // The board is replaced on every deal, so after the loop the hand holds the board from
          // the last deal.
          hand.Board = new ZenreVex.Poker.Board(dealLive.Board);
        }
        else if (liveAction is JalriVo.ActionLive) {
          var actionLive = (JalriVo.ActionLive)liveAction;
          if (actionLive.Type == null) {
            throw new InvalidOperationException("Action should have type defined");
          }
          // A missing Amount is stored as 0, and the acting player is found by looking up the seat
          // number in the start record.
          streetData.Actions.Add(new ZenreVex.ParseAndProcess.ActionInHand {
            Type = actionLive.Type.Value.ToActionTypes(),
            Amount = actionLive.Amount ?? 0,
            Nickname = liveHandActions.StartHandLive.GetNickname(actionLive.SeatNmb)
          });
        }
        else if (liveAction is JalriVo.ShowedCardsLive) {
          var showedCardsLive = (JalriVo.ShowedCardsLive)liveAction;
          hand.GetPlayer(showedCardsLive.SeatNmb).PocketCards = new ZenreVex.Poker.PocketCards(showedCardsLive.PoketCards);
        }
        else if (liveAction is JalriVo.SummaryLive) {
          // Processing hand summary
          var summaryLive = (JalriVo.SummaryLive)liveAction;

          foreach (var pl in summaryLive.SummaryPlayerInfos) {
            // Summary data can overwrite pocket cards that an earlier ShowedCardsLive record set
            // for the same seat.
            ZenreVex.ParseAndProcess.PlayerInHand player = hand.GetPlayer(pl.SeatNmb);
            player.Collected = pl.PotWon;
            if (pl.ShownCards != null) {
              player.PocketCards = new ZenreVex.Poker.PocketCards(pl.ShownCards);
            }
          }
        }
      }

      // Processing runs only after every street and summary record has been applied, and
      // RegHelper_EveryoneFish is used when no IRegHelper is registered.
      hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());

      return hand;
    }
  }
}

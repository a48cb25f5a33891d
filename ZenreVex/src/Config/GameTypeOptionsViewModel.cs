/*
 * Holds a list view model for game type options, a protobuf record of per-room settings with a
 * seat lookup, and a content control with a bindable reset command. Each list item's view model
 * receives the list as its parent. New items come from ConfigGameTypes.I, which supplies an option
 * with a unique id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class GameTypesListViewModel : ListViewModel<GameTypeOption,GameTypeOptionViewModel >
    {
        public GameTypesListViewModel(List<GameTypeOption> model, Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager = null)
            : base(model, undoRedoManager)
        {

        }

        public override GameTypeOptionViewModel CreateViewModelInstance(GameTypeOption model)
        {
            return new GameTypeOptionViewModel(model, true, this);
        }

        public override GameTypeOption CreateNewItemModel()
        {
            return ConfigGameTypes.I.NewGameTypeOptionUniqueId();
        }
    }

    [ProtoBuf.ProtoContract]
    public class RoomOptions
    {
        [ProtoBuf.ProtoMember(1)]
        public Rooms Room;
        [ProtoBuf.ProtoMember(2)]
        public string HeroName;
        [ProtoBuf.ProtoMember(3)]
        public List<PreferedSeatOption> SeatOptions;
        [ProtoBuf.ProtoMember(4)]
        public int? CustomTimeZoneShiftHrs;
        [ProtoBuf.ProtoMember(5)]
        public string LiveHandsSavingDirectory;

        /// <summary>
        /// An exact table-size match wins; otherwise the option with the nearest size is used.
        /// Example: with options for 6 and 10 and tableSize 9, there is no match, the distances are
        /// 3 and 1, and option 10's seat is returned.
        /// </summary>
        public int GetPreferedSeat(int tableSize)
        {
            PreferedSeatOption option = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize);

            if (option == null)
            {
                option =  SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize)); //Find nearest among available
            }

            return option.PreferedSeat;
        }
   }

   public class ConfigContainer : ContentControl
    {
       /// <summary>
       /// Registered with a null default, so the command is unset until a binding supplies it.
       /// </summary>
       public static readonly DependencyProperty ResetToDefaultCommandProperty =
           DependencyProperty.Register("ResetToDefaultCommand", typeof(ICommand), typeof(ConfigContainer), new PropertyMetadata(default(ICommand)));

      public ICommand ResetToDefaultCommand
      {
         get { return (ICommand)GetValue(ResetToDefaultCommandProperty); }
         set { SetValue(ResetToDefaultCommandProperty, value); }
      }
    }
}

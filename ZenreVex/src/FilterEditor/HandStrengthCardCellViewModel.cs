using System;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for one cell of a hand-strength card; ParentCard is the card holding it.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>
    {
        public HandStrengthCardCellViewModel(HandStrengthCardCell model, object parent) : base(model, true, parent)
        {
        }

        private static readonly string[] MaskNames = { "Flop board", "Flop hand", "Turn board", "Turn hand", "River board", "River hand" };

        public HandStrengthCardViewModel ParentCard => Parent as HandStrengthCardViewModel;

        /// <summary>
        /// The cell's non-zero masks, street by street; "Any" when every mask is zero.
        /// </summary>
        public string Condition
        {
            get
            {
                var masks = new Enum[] { Model.FlopBoardMask, Model.FlopHandValueMask, Model.TurnBoardMask, Model.TurnHandValueMask, Model.RiverBoardMask, Model.RiverHandValueMask };
                var text = string.Join("; ", masks.Select((x, i) => System.Convert.ToInt64(x) == 0 ? null : MaskNames[i] + ": " + x).Where(x => x != null));
                return text.Length > 0 ? text : "Any";
            }
        }
    }
}

using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a CellBackground: its colour as a brush string.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string _background;

        public CellBackgroundViewModel(CellBackground model) : base(model)
        {
        }

        public string Background
        {
            get => _background;
            set { _background = value; RaisePropertyChanged(nameof(Background)); }
        }

        public override void SetModel(CellBackground model)
        {
            Background = model.Background;
        }

        /// <summary>
        /// The model argument is not used. The returned CellBackground is new and carries only
        /// Background.
        /// </summary>
        public override CellBackground GetModel(CellBackground model)
        {
            return new CellBackground { Background = Background };
        }
    }
}

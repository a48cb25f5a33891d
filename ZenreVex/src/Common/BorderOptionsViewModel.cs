using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a BorderOptions: its width, brush and the edges it is drawn on.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private double _edgeValue;
        private string _brush;
        private BorderTypes _borderType;

        public BorderOptionsViewModel(BorderOptions model) : base(model)
        {
        }

        public double EdgeValue
        {
            get => _edgeValue;
            // PropertyChanged is raised on every set, even when the value is unchanged.
            set
            {
                _edgeValue = value;
                RaisePropertyChanged(nameof(EdgeValue));
            }
        }

        public string Brush
        {
            get => _brush;
            set
            {
                _brush = value;
                RaisePropertyChanged(nameof(Brush));
            }
        }

        public BorderTypes BorderType
        {
            get => _borderType;
            set
            {
                _borderType = value;
                RaisePropertyChanged(nameof(BorderType));
            }
        }

        /// <summary>
        /// Copies values into the view model's own fields. Later edits reach a model only through
        /// GetModel.
        /// </summary>
        public override void SetModel(BorderOptions model)
        {
            EdgeValue = model.EdgeValue;
            Brush = model.Brush;
            BorderType = model.BorderType;
        }

        /// <summary>
        /// Writes into the given instance and returns that same one, not a copy.
        /// </summary>
        public override BorderOptions GetModel(BorderOptions model)
        {
            model.EdgeValue = EdgeValue;
            model.Brush = Brush;
            model.BorderType = BorderType;
            return model;
        }
    }
}

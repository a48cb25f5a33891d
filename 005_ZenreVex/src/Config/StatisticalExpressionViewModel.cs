using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the text of an expression over statistics.
    /// </summary>
    public class StatisticalExpressionViewModel : ViewModelBase<string>
    {
        private string expression;

        public StatisticalExpressionViewModel(string model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Set when the expression is a condition, as a badge's is.
        /// </summary>
        public bool ShouldBeBoolean { get; set; }

        public string Expression
        {
            get { return expression; }
            set { expression = value; RaisePropertyChanged("Expression"); }
        }

        public override void SetModel(string model)
        {
            Expression = model;
        }

        public override string GetModel(string model)
        {
            return Expression;
        }
    }
}

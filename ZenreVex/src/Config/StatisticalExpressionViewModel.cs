using System.Windows.Input;
using Common;
using ZenreVex.Expressions.Custom;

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
            set { expression = value; IsVerified = false; RaisePropertyChanged("Expression"); }
        }

        private bool isVerified;
        /// <summary>
        /// Set by VerifyCommand when the expression evaluates (to a bool when ShouldBeBoolean); cleared by an edit.
        /// </summary>
        public bool IsVerified
        {
            get { return isVerified; }
            set { isVerified = value; RaisePropertyChanged("IsVerified"); }
        }

        public ICommand VerifyCommand => new RelayCommand(() =>
            IsVerified = ExpressionHelper.TryEvaluate(Expression, null) is object result && (!ShouldBeBoolean || result is bool));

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

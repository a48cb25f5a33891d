using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits an expression stat: its name, description and expression over filters' stats.
    /// </summary>
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        private StatisticalExpressionViewModel expression;

        public ExpressionStatViewModel(ExpressionStat model) : base(model)
        {
        }

        public StatisticalExpressionViewModel Expression
        {
            get { return expression; }
            set
            {
                expression = value;
                RaisePropertyChanged("Expression");
            }
        }

        public override void SetModel(ExpressionStat model)
        {
            // The base copies name and description and sets Model first.
            base.SetModel(model);
            // Each call builds a new expression view model, dropping anything bound to the old
            // one.
            Expression = new StatisticalExpressionViewModel(model.Expression);
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            base.GetModel(model);
            // Expression must be set, by SetModel or directly, or this throws
            // NullReferenceException.
            model.Expression = Expression.GetModel();
            return model;
        }
    }
}

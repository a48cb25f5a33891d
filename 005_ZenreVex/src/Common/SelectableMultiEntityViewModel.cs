namespace ZenreVex.Common
{
    /// <summary>
    /// The entity the user picked for a setting, or none (null model): GetModel returns the entity,
    /// GetId its id (0 for none).
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : MultiEntityViewModel<T> where T : MultiEntity
    {
        public SelectableMultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(T model)
        {
            Model = model;
            Name = model?.Name;
            Description = model?.Description;
        }

        public override T GetModel(T model)
        {
            return model;
        }

        public int GetId() => Model?.Id ?? 0;
    }
}

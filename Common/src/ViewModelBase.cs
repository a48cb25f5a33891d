namespace Common
{
    /// <summary>
    /// Base of view models; Parent is the view model that holds this one.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject
    {
        public object Parent { get; set; }
    }

    /// <summary>
    /// View model over a model of type T: SetModel shows a model's state, GetModel(model) writes the
    /// view model's state into the given model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// The model this view model was created for.
        /// </summary>
        public T Model { get; set; }

        public virtual void SetModel(T model)
        {
        }

        public virtual T GetModel(T model)
        {
            return model;
        }

        /// <summary>
        /// Writes the state into Model and returns it.
        /// </summary>
        public T GetModel()
        {
            return GetModel(Model);
        }
    }
}

using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a MultiEntity: edits its name and description.
    /// </summary>
    public class MultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private string _name;
        private string _description;

        /// <summary>
        /// For subclasses that supply the model later; nothing is copied here.
        /// </summary>
        protected MultiEntityViewModel() : base(null, false)
        {
        }

        public MultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Replaces the held model, while GetModel only writes into the one it is given.
        /// </summary>
        public override void SetModel(T model)
        {
            Model = model;
            Name = model.Name;
            Description = model.Description;
        }

        /// <summary>
        /// Only name and description; subclasses call this and then write their own fields.
        /// </summary>
        public override T GetModel(T model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }
    }
}

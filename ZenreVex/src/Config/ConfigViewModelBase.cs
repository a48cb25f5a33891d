using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Base of the settings pages' view models: copies a single-file config into bindable
    /// properties and writes them back.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>, new()
    {
        /// <summary>
        /// Edits a copy of the config as stored in its file.
        /// </summary>
        protected ConfigViewModelBase() : this(new T().Load())
        {
        }

        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }
    }
}

/*
 * Edits the application's language setting: SetModel loads the stored custom language or falls
 * back to the default, and GetModel writes it back. Changing Language after loading shows a
 * restart notice and saves the model at once.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class ConfigLanguagesViewModel : ConfigViewModelBase<ConfigLanguage>
    {
        public ConfigLanguagesViewModel(ConfigLanguage model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// True only while SetModel assigns Language, so loading a stored value neither shows the
        /// restart dialog nor saves.
        /// </summary>
        private bool _isInitializing;

        public override void SetModel(ConfigLanguage model)
        {
            _isInitializing = true;
            Language = model.CustomLanguage ?? Common.LanguageHelper.GetDefaultLanguage();
            _isInitializing = false;
        }

        public override ConfigLanguage GetModel(ConfigLanguage model)
        {
            // Choosing the default language stores null rather than the value, matching how
            // SetModel treats a null custom language.
            model.CustomLanguage = Language == Common.LanguageHelper.GetDefaultLanguage() ? null : new Languages?(Language);
            return model;
        }

        public List<Languages> AvailableLanguages => new List<Languages>
        {
            Languages.English,
            Languages.Русский
        };

        private Languages _language;

        public Languages Language
        {
            get { return _language; }
            set
            {
                if (_language != value)
                {
                    _language = value;
                    RaisePropertyChanged("Language");
                    if (!_isInitializing)
                    {
                        Workflow.Get<IMessageDialogService>().ShowOkDialog("Restart application to apply language");
                        GetModel().Save();
                    }
                }
            }
        }
    }
}

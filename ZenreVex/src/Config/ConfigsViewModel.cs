using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: a page for each config class marked [Config], edited by the view model
    /// its [ViewModel] names; OK saves the pages that were opened.
    /// </summary>
    public class ConfigsViewModel : ObservableObject, IDialogViewModel<ConfigsViewModel>
    {
        private ConfigPageViewModel selectedPage;

        public ConfigsViewModel()
        {
            Type[] types;
            try
            {
                types = typeof(ConfigsViewModel).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Without the WPF runtime the views can't be loaded; the configs can.
                types = ex.Types.Where(x => x != null).ToArray();
            }
            Pages = types
                .Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false))
                .Select(x => new ConfigPageViewModel(x))
                .OrderBy(x => x.Title)
                .ToList();
            OkCommand = new RelayCommand(() => DialogSuccess?.Invoke());
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogCanceled;
        public event Action DialogSuccess;

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        public ConfigsViewModel DialogResult => this;

        public List<ConfigPageViewModel> Pages { get; }

        public ConfigPageViewModel SelectedPage
        {
            get { return selectedPage; }
            set { selectedPage = value; RaisePropertyChanged("SelectedPage"); }
        }

        public void Save()
        {
            foreach (var page in Pages)
                page.Save();
        }
    }

    /// <summary>
    /// One page of the settings window: a config class and its view model, which edits the config
    /// as stored in its file and is made when the page is first shown.
    /// </summary>
    public class ConfigPageViewModel
    {
        private ViewModelBase viewModel;

        public ConfigPageViewModel(Type configType)
        {
            ConfigType = configType;
            IsAutoView = configType.IsDefined(typeof(AutoViewAttribute), false);
            Title = Regex.Replace(configType.Name.Substring("Config".Length), "(?<=[a-z])(?=[A-Z])", " ");
        }

        public Type ConfigType { get; }
        public bool IsAutoView { get; }
        public string Title { get; }

        public ViewModelBase ViewModel => viewModel ?? (viewModel = CreateViewModel());

        private ViewModelBase CreateViewModel()
        {
            var viewModelType = ((ViewModelAttribute)Attribute.GetCustomAttribute(ConfigType, typeof(ViewModelAttribute))).ViewModelType;
            var constructor = viewModelType.GetConstructors().FirstOrDefault(x => x.GetParameters().FirstOrDefault()?.ParameterType == ConfigType);
            if (constructor == null)
                return (ViewModelBase)Activator.CreateInstance(viewModelType);
            var model = ConfigType.GetMethod("Load").Invoke(Activator.CreateInstance(ConfigType), null);
            return (ViewModelBase)constructor.Invoke(constructor.GetParameters().Select((x, i) => i == 0 ? model : x.DefaultValue).ToArray());
        }

        /// <summary>
        /// Writes the view model's state into its config and saves it; a page never shown saves nothing.
        /// </summary>
        public void Save()
        {
            if (viewModel == null)
                return;
            var model = viewModel.GetType().GetMethod("GetModel", Type.EmptyTypes).Invoke(viewModel, null);
            ConfigType.GetMethod("Save").Invoke(model, null);
        }
    }
}

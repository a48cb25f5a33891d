using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Dialog that applies either a saved template or the custom value edited in it to the
    /// observer's selection.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject where TViewModel : ViewModelBase<T>
    {
        private readonly ITemplatedEntityDialogObserver<T> _observer;
        private Template<T> _selectedTemplate;

        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> observer, TViewModel customValue)
        {
            _observer = observer;
            CustomValue = customValue;
            // Applying a template is enabled only while one is selected.
            ApplyTemplateCommand = new RelayCommand(() => _observer.OnApplyTemplateExecute(SelectedTemplate), () => SelectedTemplate != null);
            // The custom value is read from the edited view model when the command runs, not when
            // the dialog opens.
            ApplyCustomEntityCommand = new RelayCommand(() => _observer.OnApplyCustomEntityExecute(CustomValue.GetModel()));
        }

        public TViewModel CustomValue { get; }

        /// <summary>
        /// Rebuilt on every read. An empty list is returned when no template repository is
        /// registered.
        /// </summary>
        public List<Template<T>> Templates => Workflow.Get<Repository<Template<T>>>()?.ListObjects ?? new List<Template<T>>();

        public Template<T> SelectedTemplate
        {
            get => _selectedTemplate;
            set { _selectedTemplate = value; RaisePropertyChanged(nameof(SelectedTemplate)); }
        }

        public ICommand ApplyTemplateCommand { get; }

        public ICommand ApplyCustomEntityCommand { get; }
    }
}

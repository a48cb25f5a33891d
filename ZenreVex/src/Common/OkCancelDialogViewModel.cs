using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// OK/Cancel frame over a model's view model: OK hands back the model with the view model's
    /// state written into it.
    /// </summary>
    public class OkCancelDialogViewModel<T> : IDialogViewModel<T>
    {
        private readonly ViewModelBase<T> _viewModel;

        public OkCancelDialogViewModel(ViewModelBase<T> viewModel)
        {
            _viewModel = viewModel;
            OkCommand = new RelayCommand(() => DialogSuccess?.Invoke());
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogCanceled;
        public event Action DialogSuccess;

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        public T DialogResult => _viewModel.GetModel();
    }
}

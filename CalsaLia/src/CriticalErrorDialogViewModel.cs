namespace CalsaLia
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Common;

    /// <summary>
    /// The fatal error shown before the program closes.
    /// </summary>
    public class CriticalErrorDialogViewModel
    {
        public CriticalErrorDialogViewModel(Exception exception)
        {
            // Message is the innermost exception's text. Details keeps the whole chain with stack
            // traces, and that is what the copy command puts on the clipboard.
            Message = exception.GetBaseException().Message;
            Details = exception.ToString();
            CopyCommand = new RelayCommand(() => Clipboard.SetText(Details));
        }

        public string Message { get; }

        public string Details { get; }

        public ICommand CopyCommand { get; }
    }
}

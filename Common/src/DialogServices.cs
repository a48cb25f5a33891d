using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace Common
{
    public interface IFileDialogs
    {
        string ChooseDirectory(string initialDirectory = null);
        List<string> ChooseFiles(bool multiselect, string filter);
        string ChooseFileToSave(string initialPath, string extension);
    }

    public interface IMessageDialogService
    {
        MessageBoxResult ShowOkDialog(string message);
        MessageBoxResult ShowYesNoCancelDialog(string message);
    }

    /// <summary>
    /// The system's open-folder, open-file and save-file dialogs; null or an empty list when
    /// cancelled.
    /// </summary>
    public class FileDialogs : IFileDialogs
    {
        public string ChooseDirectory(string initialDirectory = null)
        {
            var dialog = new OpenFolderDialog { InitialDirectory = initialDirectory };
            // Null when the dialog is cancelled.
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        }

        public List<string> ChooseFiles(bool multiselect, string filter)
        {
            var dialog = new OpenFileDialog { Multiselect = multiselect, Filter = filter };
            // An empty list on cancel, never null.
            return dialog.ShowDialog() == true ? dialog.FileNames.ToList() : new List<string>();
        }

        public string ChooseFileToSave(string initialPath, string extension)
        {
            // The filter lists only files with the extension, e.g. ".txt" gives "*.txt|*.txt". A
            // null initial path becomes an empty file name.
            var dialog = new SaveFileDialog { FileName = initialPath ?? string.Empty, DefaultExt = extension, Filter = $"*{extension}|*{extension}" };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }

    /// <summary>
    /// Message boxes over the application's main window.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public MessageBoxResult ShowOkDialog(string message)
        {
            // The box takes the main window's title, or no title when there is no application or
            // main window.
            return MessageBox.Show(message, Application.Current?.MainWindow?.Title ?? string.Empty, MessageBoxButton.OK);
        }

        public MessageBoxResult ShowYesNoCancelDialog(string message)
        {
            return MessageBox.Show(message, Application.Current?.MainWindow?.Title ?? string.Empty, MessageBoxButton.YesNoCancel);
        }
    }
}

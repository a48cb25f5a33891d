namespace Common.Helpers
{
    /// <summary>
    /// Filters for the open-file dialogs.
    /// </summary>
    public static class FileDialogHelper
    {
        public const string ImageFilter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
    }
}

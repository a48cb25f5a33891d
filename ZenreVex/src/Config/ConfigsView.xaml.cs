using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window's content: the list of pages of ConfigsViewModel and the selected page.
    /// </summary>
    public partial class ConfigsView : UserControl
    {
        public ConfigsView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Gives a settings page its view: built from the view model for [AutoView] configs, else the
    /// config's own view, named after it (ConfigNotes: ConfigNotesView).
    /// </summary>
    public class ConfigPageToViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ConfigPageViewModel page))
                return null;
            if (page.IsAutoView)
                return new ConfigAutoView(page.ViewModel);
            var view = (FrameworkElement)Activator.CreateInstance(page.ConfigType.Assembly.GetType(page.ConfigType.FullName + "View", true));
            view.DataContext = page.ViewModel;
            return view;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

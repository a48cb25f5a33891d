using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The view of a config marked [AutoView], built from its view model: a check box for each flag,
    /// a list for each enum and a text box for each number, text or colour the view model declares.
    /// A view model that declares none (a SingleFileObjectViewModel) edits its model's fields.
    /// </summary>
    public class ConfigAutoView : ContentControl
    {
        /// <summary>
        /// Every row goes into one panel, which scrolls once it is taller than 600.
        /// </summary>
        private readonly StackPanel panel = new StackPanel { Margin = new Thickness(4), MinWidth = 300 };

        public ConfigAutoView(object viewModel)
        {
            DataContext = viewModel;
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, MaxHeight = 600 };
            // DeclaredOnly takes only the view model's own writable properties, not inherited
            // ones.
            var properties = viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(x => x.CanWrite).ToList();
            foreach (var property in properties)
            {
                // A colour picker is shown as a text box bound to its SelectedColor text.
                var path = property.PropertyType == typeof(ColorPickerViewModel) ? property.Name + ".SelectedColor" : property.Name;
                AddRow(property.Name, property.PropertyType == typeof(ColorPickerViewModel) ? typeof(string) : property.PropertyType, (element, dp) => element.SetBinding(dp, path));
            }
            // Any declared property means the model's fields are not listed.
            if (properties.Count > 0)
                return;
            // The view model must have a public Model property holding a non-null model, or this
            // throws.
            var model = viewModel.GetType().GetProperty("Model").GetValue(viewModel);
            foreach (var field in model.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                AddRow(field.Name, field.FieldType, (element, dp) =>
                {
                    // Text boxes get the value as current-culture text, e.g. 0.5 becomes "0,5"
                    // where the comma is the decimal separator. Check boxes and lists get the raw
                    // value.
                    element.SetValue(dp, dp == TextBox.TextProperty ? Convert.ToString(field.GetValue(model), CultureInfo.CurrentCulture) : field.GetValue(model));
                    var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(dp, element.GetType());
                    // Writes back on every change, so a text box updates the field on each
                    // keystroke.
                    descriptor.AddValueChanged(element, (s, e) =>
                    {
                        try
                        {
                            // Text that does not parse, such as a half-typed number, is ignored,
                            // and the field keeps its last good value.
                            field.SetValue(model, Convert.ChangeType(element.GetValue(dp), field.FieldType, CultureInfo.CurrentCulture));
                        }
                        catch (FormatException)
                        {
                        }
                    });
                });
        }

        private void AddRow(string name, Type type, Action<FrameworkElement, DependencyProperty> bind)
        {
            // Splits camel case into words: "MaxOppsToShowOpps" becomes "Max Opps To Show Opps".
            // Capital runs stay joined, so "COColor" is unchanged.
            var label = Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
            FrameworkElement element;
            if (type == typeof(bool))
            {
                element = new CheckBox { Content = label };
                bind(element, ToggleButton.IsCheckedProperty);
            }
            else if (type.IsEnum)
            {
                element = new ComboBox { ItemsSource = Enum.GetValues(type) };
                bind(element, Selector.SelectedItemProperty);
            }
            else if (type.IsPrimitive || type == typeof(string))
            {
                element = new TextBox();
                bind(element, TextBox.TextProperty);
            }
            else
            {
                // Other types, such as lists, classes and decimal, get no row.
                return;
            }
            // A check box shows its own label as content.
            if (!(element is CheckBox))
                panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(2, 4, 2, 0) });
            element.Margin = new Thickness(2);
            panel.Children.Add(element);
        }
    }
}

/*
 * Shows one text cell of a stats table inside a border, switching its single child between a
 * read-only TextBlock and an editable TextBox whenever the view model's IsInEditMode flips. The
 * view model's PropertyChanged drives that switch and keeps the border's alignments in step.
 * Leaving edit mode copies the TextBox text back into the model's Text before the TextBlock
 * replaces it. Editing ends when the box loses focus; Enter, Escape, or an arrow with the caret at
 * the end of the text hands focus to the first focusable element that FindParentsWithDataContext
 * finds for IKeyboardScope, which causes that loss of focus.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
  public class TextCellContentViewManual : Border
  {
    /// <summary>
    /// Caches the first successful cast of base DataContext; OnPropertyChanged replaces the cache
    /// when the context changes.
    /// </summary>
    private TextCellContentViewModel DataContext
    {
      get { return _dataContext ?? (_dataContext = base.DataContext as TextCellContentViewModel); } 
    }

    private StatsTableCellViewModel Parent
    {
      get { return _parent ?? (_parent = (VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(this) as FrameworkElement) as FrameworkElement).DataContext as StatsTableCellViewModel); }       
    }

    protected override void OnInitialized(System.EventArgs e)
    {
      base.OnInitialized(e);

      Unloaded += OnUnloaded;
      Loaded += OnLoaded;
      
      // A transparent brush, unlike no brush, lets the border receive mouse hits even when it has
      // no child.
      Background = Brushes.Transparent;

      if (DataContext.IsInEditMode)
      {
        CreateTextBox();
      }
      else
      {
        CreateTextBlock();
      }
      DataContext.PropertyChanged += OnDataContextPropertyChanged;

      VerticalAlignment = DataContext.VerticalAlignment;

      HorizontalAlignment = DataContext.HorizontalAlignment;
    }

    private void Initialize()
    {
      OnDataContextIsInEditModeChanged(DataContext.IsInEditMode);

      DataContext.PropertyChanged += OnDataContextPropertyChanged;

      VerticalAlignment = DataContext.VerticalAlignment;

      HorizontalAlignment = DataContext.HorizontalAlignment;
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      if (e.Property != DataContextProperty)
        return;

      if (e.NewValue == e.OldValue)
        return;

      // Only a swap between two TextCellContentViewModels is handled; in any other case the cached
      // context stays as it was.
      if (!(e.OldValue is TextCellContentViewModel) || !(e.NewValue is TextCellContentViewModel))
        return;

      (e.OldValue as TextCellContentViewModel).PropertyChanged -= OnDataContextPropertyChanged;
      if (Child is TextBox oldBox)
      {
        oldBox.LostFocus -= OnTextBoxLostFocus;
        (e.OldValue as TextCellContentViewModel).Text = oldBox.Text;
        Child = null;
      }
      _dataContext = e.NewValue as TextCellContentViewModel;
      Initialize();

    }

    private void OnDataContextPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == nameof(HorizontalAlignment))
      {
        HorizontalAlignment = DataContext.HorizontalAlignment;
      }
      else if (args.PropertyName == nameof(VerticalAlignment))
      {
        VerticalAlignment = DataContext.VerticalAlignment;
      }
      else if (args.PropertyName == nameof(DataContext.IsInEditMode))
      {
        OnDataContextIsInEditModeChanged(DataContext.IsInEditMode);
      }
    }

    private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      DataContext.PropertyChanged -= OnDataContextPropertyChanged;
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      // Removing first keeps a single subscription when OnInitialized has already added one, while
      // still restoring it after Unloaded removed it.
      DataContext.PropertyChanged -= OnDataContextPropertyChanged;
      DataContext.PropertyChanged += OnDataContextPropertyChanged;
    }

    private void OnDataContextIsInEditModeChanged(bool isInEditMode)
    {
      if (!isInEditMode)
      {
        CreateTextBlock();
      }
      else
      {
        CreateTextBox();
      }
    }

    private void CreateTextBox()
    {
      var tb = GetTextBox();


      tb.LostFocus += OnTextBoxLostFocus;
      Child = tb;

      tb.Loaded += (s, e) =>
      {
        tb.Focus();


        // A non-null buffer means editing began with typed characters already appended to Text, so
        // the caret goes after them and the buffer is consumed.
        if (DataContext.EditableCharBuf != null)
        {
          tb.CaretIndex = tb.Text.Length;
          DataContext.EditableCharBuf = null;
        }
        else if (tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true) >= 0)
        {
          // Otherwise the caret lands on the character nearest the mouse, if there is one.
          tb.CaretIndex = tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true);
        }
      };
    }

    private void CreateTextBlock()
    {
      TextBox tb = null;

      // Leaving edit mode: the typed text is copied into the model before the box is replaced.
      switch (Child)
      {
        case TextBox _:
          tb = Child as TextBox;
          DataContext.Text = tb.Text;
          break;
      }

      // Empty or whitespace text leaves no child; the transparent border still occupies the cell.
      if (!string.IsNullOrWhiteSpace(DataContext.Text))
      {
        var tbl = new TextBlock();
        // Both bindings resolve against the inherited DataContext, which is the same view model.
        tbl.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));
        tbl.SetBinding(TextBlock.TextProperty, new Binding(nameof(DataContext.Text)) { Mode = BindingMode.OneWay });

        Child = tbl;
      }
      else
      {
        Child = null;
      }
    }

    private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
    {
      // Setting the flag raises PropertyChanged, which swaps in the TextBlock through
      // CreateTextBlock.
      DataContext.IsInEditMode = false;

      (sender as TextBox).LostFocus -= OnTextBoxLostFocus;
    }

    private TextBoxNoMenu GetTextBox()
    {
      // Starting text is Text plus EditableCharBuf: text "ab" with buffer "c" gives "abc"; a null
      // buffer adds nothing.
      var tb = new TextBoxNoMenu()
      {
        Background = Brushes.Transparent,
        Padding = new Thickness(0),
        BorderThickness = new Thickness(0),
        Text = DataContext.Text + DataContext.EditableCharBuf,
        TextWrapping = TextWrapping.WrapWithOverflow
      };

      tb.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));

      tb.KeyDown += (s, e) =>
      {
        // The modifiers must be exactly Control, so Ctrl+Enter appends a line break to the end of
        // the text instead of finishing the edit.
        if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
        {
          tb.Text += "\n";
          tb.CaretIndex = tb.Text.Length + 1;
          return;
        }

        if (e.Key == Key.Escape || e.Key == Key.Return)
        {
          // Moving focus to the scope makes the box lose focus, which ends edit mode; when no
          // scope is found, edit mode is ended directly.
          var query = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);

          if (query != null)
          {
            Keyboard.Focus(query);
          }
          else
          {
            DataContext.IsInEditMode = false;
          }
        }
      };


      tb.PreviewKeyDown += (s, e) =>
      {
        if (!e.Key.IsArrow())
          return;

        // Arrows inside the text move the caret; only with the caret at the end do they pass focus
        // out of the cell.
        if (tb.CaretIndex != tb.Text.Length)
          return;

        var query = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);

        if (query != null)
        {
          Keyboard.Focus(query);
        }
      };



      return tb;
    }

    private TextCellContentViewModel _dataContext;
    private StatsTableCellViewModel _parent;
  }
}

/*
 * A WPF grid cell that mirrors a StatsTableCellViewModel. On initialization it reads size, padding
 * and content from the view model, subscribes to its PropertyChanged and background ValueChanged
 * events, and detaches both handlers on Unloaded. Property notifications are dispatched by name to
 * helpers that add, remove or rebuild child elements: a root border for background and outline, a
 * content presenter, a selection or focus overlay, and a corner marker. Two flags let a focus
 * overlay take the place of a selection overlay. Size changes are written back to the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewManual : SimpleGrid
    {
        /// <summary>
        /// Filled lazily by ViewModel. Once it is non-null it is kept, so a later DataContext
        /// change is not picked up.
        /// </summary>
        private StatsTableCellViewModel viewModel;
        private Border selectionBorder;
        private Border focusBorder;
        private Rectangle displayOptionsMarker;
        private ContentPresenter contentPresenter;

        /// <summary>
        /// Present only while the cell has a visible background or a non-default border thickness,
        /// and null otherwise.
        /// </summary>
        public Border RootBorder;

        /// <summary>
        /// These flags record whether each overlay is currently in Children. ShowSelectionBorder
        /// checks both, so a selection overlay is not added while focus is shown.
        /// </summary>
        private bool isSelectionBorderShown;
        private bool isFocusBorderShown;

        private readonly static StringOrNullToBrushConverter stringToBrushConverter = new StringOrNullToBrushConverter();

        private StatsTableCellViewModel ViewModel => viewModel ?? (viewModel = DataContext as StatsTableCellViewModel);

        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);
            DragDropController.SetIsDragSource(this, true);
            Background = Brushes.Transparent;
            // This runs before the content presenter exists, so RootBorder goes into the empty
            // Children first and the presenter added below draws over it.
            UpdateBackgroundAndBorders();
            MinWidth = ViewModel.MinWidth;
            MinHeight = ViewModel.MinHeight;
            // Both subscriptions here are removed in OnUnloaded.
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ViewModel.Background.ValueChanged += BackgroundOnValueChanged;
            Unloaded += OnUnloaded;
            DragDropController.SetIsDropTarget(this, true);
            AllowDrop = true;
            contentPresenter = new ContentPresenter()
            {
                Margin = ViewModel.Padding
            };
            Children.Add(contentPresenter);
            contentPresenter.Content = ViewModel.Content;
            SizeChanged += OnSizeChanged;
        }

        private void BackgroundOnValueChanged(CellBackgroundViewModel obj)
        {
            UpdateBackgroundAndBorders();
        }

        /// <summary>
        /// Pushes the rendered size back so the view model knows the cell's real dimensions.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewModel.ActualHeight = ActualHeight;
            ViewModel.ActualWidth = ActualWidth;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            ViewModel.Background.ValueChanged -= BackgroundOnValueChanged;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Padding")
            {
                UpdateMarginContent();
            }
            else if (e.PropertyName == "IsHighLighted")
            {
                UpdateHighlight();
            }
            else if (e.PropertyName == "Background" || e.PropertyName == "BorderThickness")
            {
                UpdateBackgroundAndBorders();
            }
            else if (e.PropertyName == "ColumnSpan" || e.PropertyName == "RowSpan")
            {
                // Spans change how the parent StatsTableGrid draws the cell, so the parent is
                // asked to re-render.
                StatsTableGrid parent = this.FindParent<StatsTableGrid>();
                if (parent != null)
                {
                    parent.InvalidateVisual();
                }
            }
            else if (e.PropertyName == "MinWidth")
            {
                MinWidth = ViewModel.MinWidth;
            }
            else if (e.PropertyName == "MinHeight")
            {
                MinHeight = ViewModel.MinHeight;
            }
            else if (e.PropertyName == "IsFocused")
            {
                UpdateFocus(ViewModel.IsFocused);
            }
            else if (e.PropertyName == "IsSelected")
            {
                UpdateSelection(ViewModel.IsSelected);
            }
            else if (e.PropertyName == "Content")
            {
                UpdateContent(ViewModel.Content);
            }
            else if (e.PropertyName == "IsDisplayOptionsMarkerShown")
            {
                UpdateDisplayOptionsMarker();
            }

        }

        /// <summary>
        /// Highlight reuses the selection overlay, so a highlighted cell looks selected. Clearing
        /// the highlight hides that overlay even when IsSelected is still true.
        /// </summary>
        private void UpdateHighlight()
        {
            UpdateSelection(ViewModel.IsHighLighted);
        }

        private void UpdateMarginContent()
        {
            contentPresenter.Margin = ViewModel.Padding;
        }

        private void UpdateDisplayOptionsMarker()
        {
            if (ViewModel.IsDisplayOptionsMarkerShown == true)
            {
                if (displayOptionsMarker == null)
                {
                    displayOptionsMarker = GetDisplayOptionsMarker();
                    Children.Add(displayOptionsMarker);
                }
            }
            else if (displayOptionsMarker != null)
            {
                Children.Remove(displayOptionsMarker);
                displayOptionsMarker = null;
            }
        }

        /// <summary>
        /// A null content removes the presenter entirely. A recreated presenter is appended at the
        /// end of Children, so it draws above earlier children.
        /// </summary>
        private void UpdateContent(ViewModelBase newContent)
        {
            if (newContent == null)
            {
                if (contentPresenter != null)
                {
                    Children.Remove(contentPresenter);
                    contentPresenter = null;
                }
            }
            else
            {
                if (contentPresenter == null)
                {
                    contentPresenter = new ContentPresenter();
                    Children.Add(contentPresenter);
                }

                contentPresenter.Content = newContent;
            }
        }

        private void UpdateSelection(bool isSelected)
        {
            if (isSelected)
            {
                ShowSelectionBorder();
            }
            else
            {
                HideSelectionBorder();
            }
        }

        /// <summary>
        /// ShowFocusBorder removes the selection overlay. On losing focus it is restored here if
        /// the view model is still selected.
        /// </summary>
        private void UpdateFocus(bool isFocused)
        {
            if (isFocused)
            {
                ShowFocusBorder();
            }
            else
            {
                HideFocusBorder();
                if (ViewModel.IsSelected)
                {
                    ShowSelectionBorder();
                }
            }
        }

        /// <summary>
        /// The flag only sets the fill. True gives the SelectedCellBrush background used for
        /// selection, and false leaves an unfilled outline used for focus.
        /// </summary>
        private Border CreateSelectionBorder(bool isSelected)
        {
            Border border = new Border()
            {
                BorderThickness = ViewModel.SelectionBorderThickness,
                BorderBrush = (Brush)FindResource("Accent400")
            };

            border.Background = isSelected ? (Brush)FindResource("SelectedCellBrush") : null;
            // Hit testing is off so mouse input passes through the overlay to the cell and its
            // content.
            border.IsHitTestVisible = false;
            // The binding replaces the thickness set in the initializer and keeps the overlay in
            // step with SelectionBorderThickness while it is shown.
            border.SetBinding(Border.BorderThicknessProperty,
                new Binding()
                {
                    Path = new PropertyPath("SelectionBorderThickness"),
                    Source = DataContext,
                    Mode = BindingMode.TwoWay
                });
            // A z-index of 100 keeps the overlay above the root border and content, which use the
            // default of 0.
            Panel.SetZIndex(border, 100);
            return border;
        }

        private Rectangle GetDisplayOptionsMarker()
        {
            // The negative right and top margins of 5 push the 11-unit square about halfway past
            // the cell's top-right corner.
            Rectangle rectangle = new Rectangle()
            {
                Width = 11,
                Height = 11,
                Margin = new Thickness(0, -5, -5, 0),
                Fill = (Brush)FindResource("Accent400"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };

            if (ViewModel.IsDisplayOptionsHidden)
            {
                rectangle.ToolTip = "Locked";
            }
            else
            {
                rectangle.ToolTip = new DisplayOptionsDescriptionView(ViewModel.DisplayOptions);
            }

            // The marker overflows the cell, so this cell's item container is raised to z-index
            // 1000 within the ItemsControl. That keeps neighbouring containers from covering the
            // marker.
            Panel.SetZIndex(this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(DataContext).Cast<UIElement>(), 1000);
            return rectangle;
        }

        #region Support Methods
        private void UpdateBackgroundAndBorders()
        {
            // By default a new root border goes to the end of Children.
            int insertIndex = Children.Count;

            // A Background value of "Transparent" or null, with a default thickness, removes the
            // border. Any other colour name, or a non-default thickness, keeps it.
            if ((ViewModel.Background?.Value?.Background != "Transparent" && ViewModel.Background?.Value?.Background != null) || !ViewModel.BorderThickness.IsDefault())
            {
                RootBorder = RootBorder ?? new Border();
                if (!Children.Contains(RootBorder))
                {
                    if (contentPresenter != null && Children.Contains(contentPresenter))
                    {
                        // Inserting at the presenter's index places the border just below the
                        // content in drawing order.
                        insertIndex = Children.IndexOf(contentPresenter);
                    }
                    Children.Insert(insertIndex, RootBorder);
                }

                // These bindings have no source, so they resolve against the cell's DataContext.
                // They are set again on every call.
                RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
                RootBorder.SetBinding(Border.BorderBrushProperty, new Binding("Border.Value.BorderBrush")
                {
                    Converter = stringToBrushConverter
                });
                // A default thickness becomes 0.2, so a cell with only a background still gets a
                // thin outline.
                RootBorder.BorderThickness = ViewModel.BorderThickness.IsDefault() ? new Thickness(0.2) : ViewModel.BorderThickness;
            }
            else if (RootBorder != null)
            {
                if (Children.Contains(RootBorder))
                {
                    Children.Remove(RootBorder);
                }

                RootBorder = null;
            }
        }

        private void ShowSelectionBorder()
        {
            if (!isSelectionBorderShown && !isFocusBorderShown)
            {
                // Because selectionBorder is nulled on hide, each show usually builds a fresh
                // border from current resources.
                selectionBorder = selectionBorder ?? CreateSelectionBorder(true);
                Children.Add(selectionBorder);
                isSelectionBorderShown = true;
            }
        }

        private void HideSelectionBorder()
        {
            if (isSelectionBorderShown && Children.Contains(selectionBorder))
            {
                Children.Remove(selectionBorder);
                isSelectionBorderShown = false;
                // Clearing the field means a later ShowSelectionBorder creates a new overlay
                // instead of re-adding the old one.
                selectionBorder = null;
            }
        }

        private void ShowFocusBorder()
        {
            if (!isFocusBorderShown)
            {
                // Focus takes precedence, so any selection overlay is removed before the focus
                // overlay is added.
                HideSelectionBorder();
                focusBorder = focusBorder ?? CreateSelectionBorder(false);
                Children.Add(focusBorder);
                isFocusBorderShown = true;
            }
        }

        private void HideFocusBorder()
        {
            // The Children check keeps the flag true if the border was already removed some other
            // way.
            if (isFocusBorderShown && Children.Contains(focusBorder))
            {
                Children.Remove(focusBorder);
                isFocusBorderShown = false;
                focusBorder = null;
            }
        }
        #endregion
    }
}

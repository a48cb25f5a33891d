/*
 * View model for one cell of an editable stats table: it mirrors a StatsTableCell's position,
 * spans, padding, background, border, content and display options, and writes them back through
 * GetModel. SetModel builds the child view models from a model, and GetModel copies the current
 * state into a model it is given. Most mutating methods first push onto UndoRedoManager a call
 * that restores the previous value, and only then apply the change. Focus, selection, highlight
 * and display-option changes are reported through events and PropertyChanged so the parent table
 * and editor can react. The cell also accepts drops of filters, badges, expression stats and other
 * cells of the same size, which replace its content.
 */
using System;
using Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewModel : ViewModelBase<StatsTableCell>
        ,IFocusable<StatsTableCellViewModel>
        ,IDropReceiver<Filter>
        ,IDropReceiver<Badge>
        ,IDropReceiver<ExpressionStat>
        ,IHasDisplayOptionsViewModel
        ,ISelectable<StatsTableCellViewModel>
        ,IMultipleDragSource
        ,IDropReceiver<StatsTableCellViewModel>
        ,IHasIsDisplayOptionsHidden
    {
        /// <summary>
        /// Each of these events passes the cell itself; the property setters below raise them only
        /// when the value actually changes.
        /// </summary>
        public event Action<StatsTableCellViewModel> GotFocus;
        public event Action<StatsTableCellViewModel> LostFocus;
        public event Action<StatsTableCellViewModel> Unselected;
        public event Action<StatsTableCellViewModel> Selected;
        public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
        public event Action<StatsTableCellViewModel> IsHighLightedChanged;

        [CompareIgnore]
        public UndoRedoManager UndoRedoManager;

        /// <summary>
        /// UndoRedoManager must be assigned before SetModel runs, because SetModel hands it to the
        /// background, border and content view models it creates.
        /// </summary>
        public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool isFocused) : base(model, false, parentTable)
        {
            this.parentTable = parentTable;
            UndoRedoManager = undoRedoManager;
            this.isFocused = isFocused;
            SetModel(model);
        }

        private bool isFocusedForDropTarget;

        /// <summary>
        /// Highlighted as a place where a dragged diagram would be dropped.
        /// </summary>
        public bool IsFocusedForDropTarget
        {
            get => isFocusedForDropTarget;
            set { isFocusedForDropTarget = value; RaisePropertyChanged(nameof(IsFocusedForDropTarget)); }
        }

        /// <summary>
        /// For example, a cell with ColumnSpan 2 and RowSpan 1 counts as merged.
        /// </summary>
        public bool IsMerged => ColumnSpan > 1 || RowSpan > 1;

        /// <summary>
        /// A merged cell is never default, even when it has no content, so its spans are kept.
        /// </summary>
        public bool IsDefault => IsEmpty() && !IsMerged;

        /// <summary>
        /// Aligns the content as chosen in an alignment dialog (undoable).
        /// </summary>
        public AlignmentDialogChangedEventArgs Alignment
        {
            // Set-only: the value is used once to align the content through SetAlignment, which
            // records the previous alignment for undo.
            set => SetAlignment(value.HorizontalAlignment, value.VerticalAlignment);
        }

        /// <summary>
        /// The columns and rows the cell covers.
        /// </summary>
        public Rect Rect() => new Rect(Column, Row, ColumnSpan, RowSpan);

        /// <summary>
        /// Minimum size of the content area per spanned column and per spanned row, before padding
        /// is added; see UpdateMinWidth and UpdateMinHeight.
        /// </summary>
        public const double MinContentWidth = 25;
        public const double MinContentHeight = 19;

        private int column;

        public int Column
        {
            get { return column; }
            set
            {
                column = value;
                RaisePropertyChanged("Column");
            }
        }

        private int row;

        public int Row
        {
            get { return row; }
            set
            {
                row = value;
                RaisePropertyChanged("Row");
            }
        }

        private int columnSpan;

        public int ColumnSpan
        {
            get { return columnSpan; }
            set
            {
                columnSpan = value;
                // MinWidth depends on the span, so it is recomputed before the change is
                // announced.
                UpdateMinWidth();
                RaisePropertyChanged("ColumnSpan");
            }
        }

        private int rowSpan;

        public int RowSpan
        {
            get { return rowSpan; }
            set
            {
                rowSpan = value;
                UpdateMinHeight();
                RaisePropertyChanged("RowSpan");
            }
        }

        private bool isFocused;
        public bool IsHightlightedUntilMouseLeave;

        /// <summary>
        /// Gaining focus raises GotFocus, draws a 1-unit selection border and shows the
        /// display-options marker only if the options differ from their defaults.
        /// </summary>
        public bool IsFocused                                                             
        {
            get { return isFocused; }
            set
            {
                if (isFocused == value)
                    return;

                isFocused = value;

                RaisePropertyChanged("IsFocused");

                if (value)
                {
                    GotFocus?.Invoke(this);
                    SelectionBorderThickness = new Thickness(1);
                    // Reading DisplayOptions creates its view model on first use.
                    if (!DisplayOptions.GetModel().IsDefault())
                    {
                        IsDisplayOptionsMarkerShown = true;
                    }
                }
                else
                {
                    // Losing focus also drops keyboard focus before LostFocus is raised, then
                    // hides the marker and the selection border.
                    HasKeyboardFocus = false;
                    LostFocus?.Invoke(this);
                    IsDisplayOptionsMarkerShown = false;
                    SelectionBorderThickness = new Thickness(0);
                }
            }
        }

        private bool isSelected;
        /// <summary>
        /// Selecting raises Selected and tells the nearest EditorViewModel ancestor, if one exists;
        /// the marker is hidden once the cell is neither selected nor focused.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;

                if (value)
                {
                    Selected?.Invoke(this);
                    var parentEditor = this.FindParent<EditorViewModel>();

                    parentEditor?.OnItemInWorkingAreaSelected(this);
                }
                else
                {
                    Unselected?.Invoke(this);
                }

                if (!IsSelected && !IsFocused)
                {
                    IsDisplayOptionsMarkerShown = false;
                }

                // PropertyChanged is raised only after the events and the editor notification have
                // run.
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool hasKeyboardFocus;
        public bool HasKeyboardFocus
        {
            get { return hasKeyboardFocus; }
            set
            {
                if (hasKeyboardFocus == value)
                    return;

                hasKeyboardFocus = value;

                RaisePropertyChanged("HasKeyboardFocus");
            }
        }

        public void Select()
        {
            IsSelected = true;
        }

        private ViewModelBase content;

        /// <summary>
        /// Every non-null content is re-parented to this cell, so content created elsewhere reports
        /// its parent correctly.
        /// </summary>
        public ViewModelBase Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value != null)
                {
                    value.Parent = this;
                }

                RaisePropertyChanged("Content");
            }
        }

        private double minWidth;

        public double MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                RaisePropertyChanged("MinWidth");
            }
        }

        private double minHeight;

        public double MinHeight
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                RaisePropertyChanged("MinHeight");
            }
        }

        private StatsTableViewModel parentTable;
        public StatsTableViewModel ParentTable
        {
            get { return parentTable; }
            set
            {
                parentTable = value;
                RaisePropertyChanged("ParentTable");
            }
        }

        private Thickness padding;
        public Thickness Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                // Padding changes both minimum sizes, so both are recomputed.
                UpdateMinWidth();
                UpdateMinHeight();
                RaisePropertyChanged("Padding");
            }
        }

        private Thickness selectionBorderThickness;

        public Thickness SelectionBorderThickness
        {
            get { return selectionBorderThickness; }
            set
            {
                selectionBorderThickness = value;
                RaisePropertyChanged("SelectionBorderThickness");
            }
        }

        private AlignmentDialogViewModel alignmentDialog;
        /// <summary>
        /// Created on first read from the model's alignment; GetModel and GetStyle only use it when
        /// it already exists, falling back to the model otherwise.
        /// </summary>
        public AlignmentDialogViewModel AlignmentDialog
        {
            get
            {
                if (alignmentDialog == null)
                {
                    SetAlignmentDialog();
                }

                return alignmentDialog;
            }
            set
            {

                alignmentDialog = value;
                RaisePropertyChanged("AlignmentDialog");
            }
        }

        private DisplayOptionsViewModel displayOptions;
        /// <summary>
        /// Created on first read from the model's options, or from a fresh DisplayOptions when the
        /// model has none.
        /// </summary>
        public DisplayOptionsViewModel DisplayOptions
        {
            get
            {
                if (displayOptions == null)
                {
                    SetDisplayOptions();
                }

                return displayOptions;
            }
            set
            {
                displayOptions = value;
                RaisePropertyChanged("DisplayOptions");
            }
        }

        private bool isDisplayOptionsHidden;

        public bool IsDisplayOptionsHidden
        {
            get { return isDisplayOptionsHidden; }
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged("IsDisplayOptionsHidden");
            }
        }

        private bool isDisplayOptionsMarkerShown;

        public bool IsDisplayOptionsMarkerShown
        {
            get { return isDisplayOptionsMarkerShown; }
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged("IsDisplayOptionsMarkerShown");
            }
        }

        private double actualWidth;

        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            get { return actualWidth; }
            set
            {
                actualWidth = value;
                RaisePropertyChanged("ActualWidth");
            }
        }

        private double actualHeight;

        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            get { return actualHeight; }
            set
            {
                actualHeight = value;
                RaisePropertyChanged("ActualHeight");
            }
        }

        private bool isHighlighted;

        /// <summary>
        /// Raises IsHighLightedChanged only on an actual change, after PropertyChanged.
        /// </summary>
        public bool IsHighLighted
        {
            get { return isHighlighted; }
            set
            {
                if (isHighlighted == value)
                    return;

                isHighlighted = value;

                RaisePropertyChanged("IsHighLighted");

                IsHighLightedChanged?.Invoke(this);
            }
        }

        private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;

        public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;

        public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged("Border");
            }
        }

        private Thickness borderThickness;

        public Thickness BorderThickness
        {
            get { return borderThickness; }
            set
            {
                borderThickness = value;
                RaisePropertyChanged("BorderThickness");
            }
        }

        private bool showOnlyOnHero;

        public bool ShowOnlyOnHero
        {
            get { return showOnlyOnHero; }
            set
            {
                showOnlyOnHero = value;
                RaisePropertyChanged("ShowOnlyOnHero");
            }
        }

        /// <summary>
        /// Spans are set before Padding, so the Padding setter recomputes the minimum sizes with
        /// the new spans and its own padding.
        /// </summary>
        public override void SetModel(StatsTableCell model)
        {
            Column = model.Column;
            Row = model.Row;
            ColumnSpan = model.ColumnSpan;
            RowSpan = model.RowSpan;
            
            SetBackgroundModel(model);
            SetBorderModel(model);

            Padding = model.Padding.ToThickness();
            SetContentModel(model);

            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
            ShowOnlyOnHero = model.ShowOnlyOnHero;
        }

        private void SetContentModel(StatsTableCell model)
        {
            // A model without content gets an empty TextCellContent, so Content is never left null
            // here.
            Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
        }

        private void SetBackgroundModel(StatsTableCell model)
        {
            // A missing or invalid background is replaced by CellBackground.Default; if building
            // the view model throws InvalidOperationException, the default is used as well.
            try
            {
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>((model.Background?.IsValid() ?? false) ? model.Background : new Templatable<CellBackground>(CellBackground.Default), b => new CellBackgroundViewModel(b), UndoRedoManager,null);
            }
            catch (InvalidOperationException)
            {
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(new Templatable<CellBackground>(CellBackground.Default), b => new CellBackgroundViewModel(b), UndoRedoManager, null);
            }
            // BorderThickness is set here as well, not in SetBorderModel.
            BorderThickness = model.BorderThickness.ToThickness();
        }

        private void SetBorderModel(StatsTableCell model)
        {
            // As for the background: a null or invalid border falls back to a new BorderOptions,
            // also when construction throws InvalidOperationException.
            try
            {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(
                    model.Border != null && model.Border.IsValid() ? model.Border : new Templatable<BorderOptions>(new BorderOptions()),
                    b => new BorderOptionsViewModel(b),
                    UndoRedoManager,null);
            }
            catch (InvalidOperationException)
            {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(
                     new Templatable<BorderOptions>(new BorderOptions()),
                    b => new BorderOptionsViewModel(b),
                    UndoRedoManager,null);
            }
        }

        /// <summary>
        /// Writes the current state into the given model and returns that same instance; callers
        /// pass a clone so the stored model is left as it is.
        /// </summary>
        public override StatsTableCell GetModel(StatsTableCell model)
        {
            model.Column = Column;
            model.Row = Row;
            model.ColumnSpan = ColumnSpan;
            model.RowSpan = RowSpan;
            model.Padding = Padding.ToSerializableThickness();

            model.Background = Background.GetModelOrNull();
            model.Border = Border.GetModelOrNull();
            model.BorderThickness = BorderThickness.ToSerializableThickness();

            model.Content = Content.GetModelBase() as ProtoObject;

            // Alignment is copied only if the dialog was created; otherwise the model keeps the
            // alignment it already has.
            if (alignmentDialog != null)
            {
                model.VerticalAlignment = alignmentDialog.VerticalAlignment;
                model.HorizontalAlignment = alignmentDialog.HorizontalAlignment;
            }

            // Falls back to the stored model's options when the display-options view model was
            // never created.
            model.DisplayOptions = displayOptions?.GetModel() ?? Model.DisplayOptions;

            // When the opportunities range is not 0..inf and the filter id was not set by hand,
            // the id follows the filter of the cell's content, if the content holds one.
            if (model.DisplayOptions != null &&
                !model.DisplayOptions.Opportunities.IsZeroToInf &&
                !model.DisplayOptions.IsOpportunityFilterIdSetManually)
            {
                if (model.Content is IFilterContainer)
                {
                    model.DisplayOptions.OpportuniesFilterId = ((IFilterContainer)model.Content).FilterId;
                }
            }

            //Мы хотим не хранить пустые DisplayOptions в большинстве случаев.
            if ((model.DisplayOptions != null && model.DisplayOptions.IsDefault()) || (model.Content is IHasIsDefault && ((IHasIsDefault)model.Content).IsDefault()))
            {
                // Also cleared when the content reports itself default, even if the options
                // themselves are not.
                model.DisplayOptions = null;
            }

            model.ShowOnlyOnHero = ShowOnlyOnHero;

            return model;
        }

        private void SetAlignmentDialog()
        {
            alignmentDialog = new AlignmentDialogViewModel(Model.VerticalAlignment, Model.HorizontalAlignment);
            // A preview change records the dialog's current alignment for undo; the final change
            // then applies the new alignment to the content.
            alignmentDialog.PreviewAlignmentChanged += (sender, e) =>
                {
                    ApplyUndoableAlignment();
                };
            alignmentDialog.AlignmentChanged += (sender, e) =>
                {
                    SetAlignment(e.HorizontalAlignment, e.VerticalAlignment);
                };
        }

        private void SetDisplayOptions()
        {
            displayOptions = new DisplayOptionsViewModel(Model.DisplayOptions ?? new DisplayOptions());

            // This handler is skipped while the options view model is loading a model, so loading
            // raises no DisplayOptionsChanged from it.
            displayOptions.Changed += () =>
                {
                    if (DisplayOptions.IsSettingModel)
                        return;

                    DisplayOptionsChanged?.Invoke(this);
                    IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
                };

            // A model update always notifies and updates the marker, which stays visible only for
            // a focused cell with non-default options.
            displayOptions.ModelUpdated += () =>
                {
                    DisplayOptionsChanged?.Invoke(this);
                    IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
                };

            // This second Changed handler also runs while a model is loading, and also shows the
            // marker when this cell is the only selected cell of the table.
            displayOptions.Changed += () =>
                {
                    DisplayOptionsChanged?.Invoke(this);
                    IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && (IsFocused || (IsSelected && ParentTable.SelectedCells.Count == 1));
                };
        }

        private void UpdateMinWidth()
        {
            // For example, ColumnSpan 2 with left padding 3 and right padding 4 gives 25 * 2 + 3 +
            // 4 = 57.
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
        }

        private void UpdateMinHeight()
        {
            // For example, RowSpan 3 with top and bottom padding 2 gives 19 * 3 + 2 + 2 = 61.
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }

        private void ApplyUndoableAlignment()
        {
            // The values are copied into locals so the pushed call restores exactly the alignment
            // the dialog shows at this moment.
            var verticalAlignBuf = AlignmentDialog.VerticalAlignment;
            var horizontalAlignBuf = AlignmentDialog.HorizontalAlignment;
            UndoRedoManager.Push(x => x.AlignmentDialog.Align(verticalAlignBuf, horizontalAlignBuf), this);      
        }

        /// <summary>
        /// A single-cell query is tested against the range this cell covers: with Column 2 and
        /// ColumnSpan 3 the cell covers columns 2 to 4, so column 4 matches and column 5 does not.
        /// Larger queries compare the two rectangles with OverlayedBy.
        /// </summary>
        public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            if (columnSpan == 1 && rowSpan == 1)
            {
                return !(Column > column) && !(column > this.column + ColumnSpan - 1) && !(Row > row) &&
                       !(row > this.Row + RowSpan - 1);
            }
            return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
        }
        public void IncrementColumnSpan(int delta)
        {
            // The pushed call applies the opposite delta: growing by 2 records a shrink by 2.
            UndoRedoManager.Push(x => x.IncrementColumnSpan(-delta), this);
            ColumnSpan += delta;
        }

        public void IncrementRowSpan(int delta)
        {
            UndoRedoManager.Push(x => x.IncrementRowSpan(-delta), this);
            RowSpan += delta;
        }

        /// <summary>
        /// Only the top-left corner (Column, Row) is tested against the inclusive bounds; the spans
        /// are not used.
        /// </summary>
        public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            if (Column > maxColumn) return false;
            if (minColumn > Column) return false;
            if (minRow > Row) return false;
            if (Row > maxRow) return false;
            return true;
        }

        public void SetColumnSpan(int columnSpan)
        {
            // The old span is copied before the push so the restoring call gets the previous value
            // and not the new one.
            var buf = this.columnSpan;
            UndoRedoManager.Push(x => this.SetColumnSpan(buf), this);

            ColumnSpan = columnSpan;
        }

        public void SetRownSpan(int rowSpan)
        {
            var buf = this.rowSpan;
            UndoRedoManager.Push(x => x.SetRownSpan(buf), this);

            RowSpan = rowSpan;
        }

        /// <summary>
        /// A cell counts as empty with no content or with text content that is null, empty or
        /// whitespace; every other content type counts as filled.
        /// </summary>
        public bool IsEmpty()
        {
            return Content == null || (Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text));
        }

        /// <summary>
        /// Font options and background are cloned, so later edits to the returned style do not
        /// reach this cell's view models.
        /// </summary>
        public CellStyle GetStyle()
        {
            var style = new CellStyle();
            if (Content is IHasTemplatableFontOptionsViewModel)
            {
                style.FontOptions = ((IHasTemplatableFontOptionsViewModel)Content).FontOptions.GetModel().CloneByProto();
            }
            // Alignment comes from the dialog if it exists, otherwise from the model.
            style.VerticalAlignment = alignmentDialog?.VerticalAlignment ?? Model.VerticalAlignment;
            style.HorizontalAlignment = alignmentDialog?.HorizontalAlignment ?? Model.HorizontalAlignment;
            style.Background = Background.GetModel().CloneByProto();

            return style;
        }

        public bool HasStyle()
        {
            return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
        }

        public void ApplyStyle(CellStyle style)
        {
            // The whole current style is captured first, so one undo step restores font, alignment
            // and background together.
            var styleBuf = GetStyle();
            UndoRedoManager.Push(x => x.ApplyStyle(styleBuf), this);

            if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel)
            {
                Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);
            }

            // Reading AlignmentDialog creates it if needed; Align then changes the dialog's
            // alignment.
            AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);
            Background.SetModel(style.Background);
        }

        public void SetTextContent(string text)
        {
            // Replacing the content with text goes through SetContent, so it can be undone.
            SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
        }

        public void SetContent(ViewModelBase content)
        {
            var contentBuf = Content;
            // The previous content, which may be null, is captured so the pushed call can put it
            // back.
            UndoRedoManager.Push(x => x.SetContent(contentBuf), this);

            Content = content;
            // The argument must not be null, since its Parent is set directly.
            content.Parent = this;
        }

        public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            // Content that does not implement IHasAlignment is left unchanged, and nothing is
            // pushed to the undo manager.
            if (Content is IHasAlignment)
            {
                var alignable = Content.Cast<IHasAlignment>();

                var horizontalBuf = alignable.HorizontalAlignment;
                var verticalBuf = alignable.VerticalAlignment;
                // The restoring call uses the content's old values, not the dialog's.
                UndoRedoManager.Push(x => x.SetAlignment(horizontalBuf, verticalBuf), this, "Cell.SetAlignment");

                alignable.HorizontalAlignment = horizontal;
                alignable.VerticalAlignment = vertical;
            }
        }

        public void SetActualSizeToDefault()
        {
            // The cell is never smaller than its minimum size; otherwise it takes the summed
            // actual size of the columns and rows it spans.
            ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
            ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
        }

        /// <summary>
        /// The rectangle starts at minus the cell's position and has the size of its first column
        /// and row, so the cell can shrink to one column by one row at most.
        /// </summary>
        public Rect GetMinResizingContainerBounds()
        {
            var cellBounds = ParentTable.GetCellBounds(this);
            var actualWidth = ParentTable.GetColumnActualWidth(Column);
            var actualHeight = ParentTable.GetRowActualHeight(Row);
            return new Rect(-cellBounds.X, -cellBounds.Y, actualWidth, actualHeight);
        }

        /// <summary>
        /// The origin keeps the width and height of the last column and row: for example, a cell
        /// 120 wide whose last column is 50 wide gives x = 70. The size reaches from the cell to
        /// the table's right and bottom edges.
        /// </summary>
        public Rect GetMaxResizingContainerBounds()
        {
            var cellBounds = ParentTable.GetCellBounds(this);

            var xInFromMaxResizingWidth = cellBounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1);
            var yInFromMaxResizingHeight = cellBounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1);

            var widthOutFromMaxResizingWidth = ParentTable.ActualWidth - cellBounds.X;
            var heigthOutFromMaxResizingWidth = ParentTable.ActualHeight - cellBounds.Y;

            return new Rect(xInFromMaxResizingWidth, yInFromMaxResizingHeight, widthOutFromMaxResizingWidth, heigthOutFromMaxResizingWidth);
        }

        public void SetPadding(Thickness padding)
        {
            var paddingBuf = Padding;
            // The label passed with the push names this undo step.
            UndoRedoManager.Push(x => this.SetPadding(paddingBuf), this, "SetCellPadding");

            Padding = padding;
        }

        public override string ToString()
        {

            // For example, a cell at column 2, row 3 with no content prints "2,3 : null".
            return $"{Column},{Row} : {Content?.ToString() ?? "null"}";
        }

        public object GetDragData()
        {
            // An empty cell cannot be dragged.
            return !IsEmpty() ? this : null;
        }

        public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
        {
            // The transaction groups the thickness change and the border change so they are undone
            // together.
            using (new UndoTransaction(UndoRedoManager))
            {
                SetBorderThickness(borderThicknes);
                Border.SetValuesUndoable(customBorderOptions, template);
            }
        }

        public void SetBorderThickness(Thickness borderThickness)
        {
            var borderThicknessBuf = BorderThickness;
            UndoRedoManager.Push(x => x.SetBorderThickness(borderThicknessBuf), this);

            BorderThickness = borderThickness;
        }

        public void UpdateBorder(BorderOptions borderOptions)
        {
            // Sides that already have a positive thickness keep being drawn, scaled by the
            // options' EdgeValue; sides at zero stay at zero.
            BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0, BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
        }

        public bool ContainsMultiEntity()
        {
            return Content is IMultiEntityContainer;
        }

        /// <summary>
        /// Returns 0 when the content does not hold a filter; callers such as OnDragOver(Filter)
        /// and GetDragDatas rely on 0 meaning "no filter".
        /// </summary>
        public int GetFilterId()
        {
            if (Content is IMultiEntityContainer<Filter>)
            {
                return Content.Cast<IMultiEntityContainer<Filter>>().EntityId;
            }
            return 0;
        }

        private void SetModelUndoable(StatsTableCell model)
        {
            // The current state is written into a clone of the stored model and cloned again, so
            // the snapshot stays unchanged by later edits.
            var modelBuf = GetModel(base.Model.CloneByProto()).CloneByProto();
            UndoRedoManager.Push(x => x.SetModelUndoable(modelBuf), this, "StatsTableCell.SetModelUndoable");

            SetModel(model);
        }

        public bool IsWide()
        {
            return ColumnSpan > 1 || RowSpan > 1;
        }

        /// <summary>
        /// The list holds the cell when it is not empty, plus the filter entity when the content
        /// has a filter; it can be empty.
        /// </summary>
        public List<object> GetDragDatas()
        {
            var datas = new List<object>();

            if (!IsEmpty())
                datas.Add(this);

            var id = GetFilterId();

            if (id != 0)
                datas.Add(id.GetEntity<Filter>());

            return datas;
        }

        #region IDropReceiver<Filter>

        /// <summary>
        /// Dragging a null filter, a filter with id 0 or the filter the cell already shows is
        /// refused; any other filter highlights the cell.
        /// </summary>
        public bool OnDragOver(Filter filter)
        {
            if (filter == null)
            {
                return false;
            }

            if (filter.Id == 0)
            {
                return false;
            }

            if (filter.Id == GetFilterId())
            {
                return false;
            }

            return OnMultiEntityDragOver(filter);
        }

        public bool OnDragOver(Badge badge)
        {
            // Dropping the badge the cell already shows is refused.
            if (Content is BadgeCellContentViewModel)
            {
                if ((Content as BadgeCellContentViewModel).EntityId == badge?.Id)
                {
                    return false;
                }
            }

            return OnMultiEntityDragOver(badge);
        }

        public bool OnDragOver(ExpressionStat expressionStat)
        {
            if (Content is ExpressionStatCellContentViewModel)
            {
                if ((Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id)
                {
                    return false;
                }
            }

            return OnMultiEntityDragOver(expressionStat);
        }

        /// <summary>
        /// The cell is highlighted before the checks, so it stays highlighted even when the drop is
        /// refused; only another cell with the same column and row spans is accepted.
        /// </summary>
        public bool OnDragOver(StatsTableCellViewModel cell)
        {
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
            }
            IsHighLighted = true;

            if (cell == this)
            {
                return false;
            }

            if (cell.ColumnSpan != ColumnSpan)
            {
                return false;
            }

            if (cell.RowSpan != RowSpan)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Other cells are unhighlighted only when this cell is not yet highlighted, which keeps
        /// repeated drag-over calls cheap; every entity that reaches here is accepted.
        /// </summary>
        public bool OnMultiEntityDragOver(MultiEntity entity)
        {
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
            }
            IsHighLighted = true;

            return true;
        }

        public void Receive(Badge badge)
        {
            IsHighLighted = false;
            // The highlight is cleared first and the new content is set through SetContent, so the
            // drop can be undone.
            SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
        }

        public void Receive(ExpressionStat expressionStat)
        {
            IsHighLighted = false;
            SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
        }

        public void Receive(Filter filter)
        {
            IsHighLighted = false;
            SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
        }

        #endregion

        public void Receive(StatsTableCellViewModel cell)
        {
            if (cell == this)
            {
                return;
            }

            // Cells of a different size are ignored, matching the check in OnDragOver.
            if (cell.ColumnSpan != ColumnSpan || cell.RowSpan != RowSpan)
            {
                return;
            }

            IsHighLighted = false;

            // The dragged cell's state is copied into a fresh model and moved to this cell's
            // column and row, so only its look and content are taken over.
            var model = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();
            model.Column = Column;
            model.Row = Row;

            var modelBuf = GetModel(base.Model.CloneByProto()).CloneByProto();

            using (new UndoTransaction(UndoRedoManager))
            {
                // One pushed snapshot of the whole model restores this cell on undo, covering the
                // steps below that do not push anything themselves.
                UndoRedoManager.Push(x => x.SetModelUndoable(modelBuf), this, "StatsTableCell.SetModelUndoableReceiveCell");

                {
                    if (model.Background != null)
                    {
                        // The new background is loaded into the view model and its Model is then
                        // set to the same object.
                        Background.SetModel(model.Background);
                        Background.Model = model.Background;
                    }

                    SetContentModel(model);

                    IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
                    // Alignment is applied after SetContentModel so that it reaches the new
                    // content.
                    SetAlignment(model.HorizontalAlignment, model.VerticalAlignment);
                }
            }
        }
    }
}

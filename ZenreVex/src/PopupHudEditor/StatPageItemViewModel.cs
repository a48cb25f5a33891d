/*
 * A view model for one item on a stat page. It turns a StatPageItem model into child view models
 * (bounds, display options, border and a content view model) and writes them back into a model. It
 * also handles selection, copying, dragging to move or resize with undo, position relative to the
 * root, bounds clipped by parent items, and mass cloning. OnDragStarted creates the drag observer
 * and opens an undo transaction, so it must come before OnDragDelta and OnDragCompleted.
 * OnDragDelta picks a DeltaSize from the thumb's alignment and calls Shift, which applies it and
 * pushes its inverse to UndoRedoManager. OnDragCompleted restores any auto size and closes the
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel,
        ISelectable<StatPageItemViewModel>, ISelectable, IParent, IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
    {
        public event Action<StatPageItemViewModel> Selected;
        public event Action<StatPageItemViewModel> Unselected;

        public readonly UndoRedoManager UndoRedoManager;

        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            // Assigning Content before SetModel also sets content.Parent to this item, which
            // FindParent and GetBoundsRelativeToRoot depend on.
            Content = content;
            SetModel(model);
            CopyPageItemCommand = new RelayCommand(Copy);
        }
        

        /// <summary>
        /// Rebuilds Bounds, DisplayOptions and Border as new view models. A null DisplayOptions or
        /// Border on the model is replaced by a default instance, so these properties are never
        /// null afterwards. The marker shows only when the model carried non-default display
        /// options.
        /// </summary>
        public override void SetModel(StatPageItem model)
        {
            Bounds = new RectViewModel(model.Bounds.Rounded()); 
            
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();

            // Subscribes to the newly created DisplayOptions instance so the marker follows later
            // edits.
            DisplayOptions.Changed += OnDisplayOptionChanged;
                
            Border = new BorderOptionsViewModel(model.Border ?? new BorderOptions());

            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        /// <summary>
        /// Fills the passed model and returns that same instance; the content's model is cast to
        /// ProtoObject.
        /// </summary>
        public override StatPageItem GetModel(StatPageItem model)
        {
            GetPageItem(model);
            model.Content = (ProtoObject)Content.GetModelBase();
            return model;
        }

        /// <summary>
        /// Writes everything except Content, which lets MassClone build a page item model without
        /// the content. Default display options are stored as null, mirroring how SetModel treats
        /// null as default.
        /// </summary>
        private StatPageItem GetPageItem(StatPageItem model)
        {
            model.DisplayOptions = DisplayOptions.GetModel();
            if (model.DisplayOptions.IsDefault())
            {
                model.DisplayOptions = null;
            }
            model.Bounds = Bounds.GetModel().Rounded();
            model.Border = Border.GetModel();
            return model;
        }

        /// <summary>
        /// A fresh GUID for each view model instance; it is not read from or written to the model.
        /// </summary>
        public Guid IdInPage { get; set; } = Guid.NewGuid();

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

        /// <summary>
        /// Exclusive lower limits checked only by plain moves in OnDragDelta: the new X and Y must
        /// stay strictly greater than these.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;

        private RectViewModel boundsViewModel;
        public RectViewModel Bounds
        {
            get { return boundsViewModel; }
            set
            {
                boundsViewModel = value;
                RaisePropertyChanged("Bounds");
            }
        }

        private DisplayOptionsViewModel displayOptionsViewModel;
        public DisplayOptionsViewModel DisplayOptions
        {
            get { return displayOptionsViewModel; }
            set
            {
                displayOptionsViewModel = value;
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

        public IDragObserver DragObserver;

        private ViewModelBase contentBuf;

        public ViewModelBase Content
        {
            get { return contentBuf; }
            set
            {
                contentBuf = value;

                if (value != null)
                {
                    value.Parent = this;
                }

                RaisePropertyChanged("Content");
            }
        }

        private bool isSelectedBuf;
        /// <summary>
        /// Setting the current value again fires no events and only re-raises PropertyChanged.
        /// Selecting fires Selected, then passes Content to the enclosing EditorViewModel if there
        /// is one. Unselecting fires Unselected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelectedBuf; }
            set
            {
                if (isSelectedBuf == value)
                {
                    RaisePropertyChanged("IsSelected");
                    return;
                }
                
                isSelectedBuf = value;

                if (value)
                {
                    Selected?.Invoke(this);

                    var popupEditor = this.FindParent<EditorViewModel>();
                    if (popupEditor != null)
                    {
                        popupEditor.OnItemInWorkingAreaSelected(this.Content);
                    }

                    RaisePropertyChanged("IsSelected");
                    return;
                }

                Unselected?.Invoke(this);
                RaisePropertyChanged("IsSelected");
            }
        }

        public void Select()
        {
            IsSelected = true;
        }
        

        private bool isEdgeResizingAllowed;

        public bool IsEdgeResizingAllowed
        {
            get { return isEdgeResizingAllowed; }
            set
            {
                isEdgeResizingAllowed = value;
                RaisePropertyChanged("IsEdgeResizingAllowed");
            }
        }
        
        private bool isDisplayOptionsMarkerShown;
        public bool IsDisplayOptionsMarkerShown
        {
            get
            {
                return isDisplayOptionsMarkerShown;
            }
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged("IsDisplayOptionsMarkerShown");
            }
        }
        
        private BorderOptionsViewModel borderBuf;
        public BorderOptionsViewModel Border
        {
            get
            {
                return borderBuf;
            }
            set
            {
                borderBuf = value;
                RaisePropertyChanged("Border");
            }
        }

        public ICommand CopyPageItemCommand { get; set; }
        
        /// <summary>
        /// Puts a one-element list holding this instance into ZenreVex.Common.Buffer.
        /// </summary>
        private void Copy()
        {
            ZenreVex.Common.Buffer.SetData(new List<StatPageItemViewModel> { this });
        }

        private void OnDisplayOptionChanged()
        {
            // Recomputes the marker from the current options whenever DisplayOptions raises
            // Changed.
            this.IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
        }

        protected Rect PreviewDragBounds;
        protected bool IsBoundsNan;
        private UndoTransaction undoTransaction;
        
        /// <summary>
        /// An auto-sized item (NaN width or height) temporarily takes the rendered size so the
        /// arithmetic in Shift works. IsBoundsNan remembers to restore NaN at the end. The
        /// transaction groups every Shift pushed during this drag.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();

            PreviewDragBounds = Bounds.GetModel();
            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;
                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }
            
            undoTransaction = new UndoTransaction("");
            UndoRedoManager.StartTransaction(undoTransaction);
        }

        /// <summary>
        /// Both width and height return to NaN for an item that was auto-sized when the drag began.
        /// </summary>
        public virtual void OnDragCompleted()
        {
            DragObserver.OnDragCompleted();
            
            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
                IsBoundsNan = false;
            }

            UndoRedoManager.EndTransaction(undoTransaction);
        }

        /// <summary>
        /// The thumb's alignment decides which edges move. Example: left-centre thumb, shiftX = 10,
        /// width 100, MinWidth 50: 100 - 10 = 90 &gt;= 50, so X moves right by 10 and width shrinks
        /// by 10, keeping the right edge fixed. Corner thumbs skip the minimum checks here, and
        /// Shift clamps size to the minimum afterwards.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment,
            VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;

            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width - shiftX >= MinWidth)
                {
                    delta = new DeltaSize(shiftX, 0, -shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (Bounds.Height - shiftY >= MinHeight)
                {
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width + shiftX >= MinWidth)
                {
                    delta = new DeltaSize(0, 0, shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (Bounds.Height + shiftY >= MinHeight)
                {
                    delta = new DeltaSize(0, 0, 0, shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                var moveX = Bounds.X + shiftX;
                var moveY = Bounds.Y + shiftY;
                
                if (moveX > MinXPosition && moveY > MinYPosition)
                {
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // A rejected delta, or a veto from CanShift, leaves the bounds unchanged and does not
            // notify the observer.
            if (delta == null || !CanShift(delta))
            {
                return;
            }
            
            Shift(delta);
            DragObserver.OnDragDelta();
        }

        /// <summary>
        /// Override hook for vetoing a shift; the base accepts every delta.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }
        
        /// <summary>
        /// The undo entry is pushed before the bounds change and applies the negated delta. It
        /// captures the current size because the item may be auto-sized (NaN) again at undo time.
        /// In that case the captured size is used during the reverse shift and NaN is put back
        /// afterwards.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            var curWidth = Bounds.Width;
            var curheight = Bounds.Height;

            UndoRedoManager.Push<StatPageItemViewModel>(x =>
                {
                    var isWidthNan = false;
                    var isHeightNan = false;
                    if (double.IsNaN(x.Bounds.Width))
                    {
                        x.Bounds.Width = curWidth;
                        isWidthNan = true;
                    }

                    if (double.IsNaN(x.Bounds.Height))
                    {
                        x.Bounds.Height = curheight;
                        isHeightNan = true;
                    }

                    Shift(delta.GetMultiplied(-1));

                    if (isWidthNan)
                    {
                        x.Bounds.Width = double.NaN;
                    }
                    if (isHeightNan)
                    {
                        x.Bounds.Height = double.NaN;
                    }
                }, this, "");

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;

            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;

            // Size is clamped to the minimum after the delta is added. Example: width 60,
            // delta.Width -20 gives 40, which becomes 50 when MinWidth is 50. RoundDeviation is
            // then applied.
            Bounds.Width = Math.Max(Bounds.Width, this.MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, this.MinHeight).RoundDeviation();

            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

        public void SetBounds(Rect bounds)
        {
            var boundsBuf = Bounds.GetModel(bounds);
            // The undo action calls SetBounds with the value captured before Bounds.SetModel
            // applies the new rectangle.
            UndoRedoManager.Push<StatPageItemViewModel>(x => x.SetBounds(boundsBuf), this, "SetBounds");

            Bounds.SetModel(bounds);
        }

        /// <summary>
        /// Content is the only child exposed for parent/child traversal.
        /// </summary>
        public IEnumerable<object> GetChildren()
        {
            yield return this.Content;
        }

        public Thickness GetGapBetweenContent()
        {
            // A popup content reports its non-working-area thickness; any other content gets a
            // uniform 2.
            if (Content is PopupViewModel)
            {
                return ((PopupViewModel)Content).GetNonWorkingAreaThickness();
            }

            return new Thickness(2);
        }

        /// <summary>
        /// Walks up the Parent chain, adding each ancestor's offset, and stops at a null parent or
        /// one that does not implement IHasParent. Example: an item at (10, 5) directly inside an
        /// item at (30, 40) yields (42, 47), before any popup offsets.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            var result = Bounds.GetModel();
            object currentParrent = Parent;

            while (currentParrent != null)
            {
                if (currentParrent is StatPageItemViewModel)
                {
                    var bounds = ((StatPageItemViewModel)(currentParrent)).Bounds;
                    // The extra 2 matches the default content gap returned by
                    // GetGapBetweenContent.
                    result = result.Shift(bounds.X + 2, bounds.Y + 2);
                }

                if (currentParrent is PopupViewModel)
                {
                    var statPageNonWorkingBounds = ((PopupViewModel)currentParrent).GetNonWorkingAreaThickness();
                    result = result.Shift(statPageNonWorkingBounds.Left, statPageNonWorkingBounds.Top);
                }

                if (currentParrent is IHasParent)
                {
                    currentParrent = ((IHasParent)currentParrent).Parent;
                }
                else
                {
                    currentParrent = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Combines the root-relative position with the clipped size; a fully hidden item gives
        /// default(Rect).
        /// </summary>
        public Rect GetVisibleBoundsRelativeToRoot()
        {
            var relativeBounds = GetBoundsRelativeToRoot();
            var visibleBounds = GetVisibleBounds();
            if (visibleBounds == default(Rect))
            {
                return default(Rect);
            }
            
            return new Rect(relativeBounds.X, relativeBounds.Y, visibleBounds.Width, visibleBounds.Height);
        }

        /// <summary>
        /// Recurses through the nearest StatPageItemViewModel ancestors, so clipping builds up
        /// level by level. A top-level item returns its own bounds unclipped. Example: parent
        /// visible width 100, own X 80, own width 50 gives min(50, 20) = 20.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            var parent = this.FindParent<StatPageItemViewModel>();
            if (parent == null)
            {
                return Bounds.GetModel();
            }

            var parentBounds = parent.GetVisibleBounds();
            var givenWidth = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);
            var givenHeight = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);
            
            // A zero or negative size means the item lies outside its parent; default(Rect) marks
            // it hidden. A hidden parent then has width 0, which hides its children too.
            if (givenHeight > 0 && givenWidth > 0)
            {
                return new Rect(this.Bounds.X, this.Bounds.Y, givenWidth, givenHeight);
            }

            return default(Rect);
        }

        /// <summary>
        /// True unless GetVisibleBounds reports the item as hidden (default Rect).
        /// </summary>
        public bool HasVisibleBounds()
        {
            var visibleBounds = GetVisibleBounds();
            return visibleBounds != default(Rect);
        }

        /// <summary>
        /// Clones the content in one of three ways. Content implementing IMassCloneable clones
        /// itself. An IFilterContainer is proto-cloned, then its filter is cloned through
        /// massCloneHelper and the new id is assigned when a filter is found. Anything else is
        /// proto-cloned. Content clones get a null parent, because the new item's Content setter
        /// assigns it.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase contentClone;
            if (Content is IMassCloneable)
            {
                contentClone = ((IMassCloneable)Content).MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is IFilterContainer)
            {
                contentClone = EditorFactory.GetViewModel(this.Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
                var container = (IFilterContainer)contentClone;
                var containerFilter = container.FilterId.GetFilter();
                
                if (containerFilter != null)
                {
                    container.FilterId = massCloneHelper.CloneFilter(containerFilter, dialogResult).Id;
                }
            }
            else
            {
                contentClone = EditorFactory.GetViewModel(this.Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
            }

            var model = GetPageItem(new StatPageItem()).CloneByProto();
            // Display options are adjusted only when both dialog flags are set; otherwise they are
            // copied from this item as is.
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                massCloneHelper.SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
            }

            return new StatPageItemViewModel(model, contentClone, UndoRedoManager, parent);
        }
    }
}

/*
 * Backs one postflop diagram cell in the popup HUD editor, holding a filter reference plus six
 * display flags and letting the user resize the diagram inside its parent cell by dragging.
 * SetModel and GetModel copy only the filter id and the flags between view model and model, while
 * the margin and rectangle properties hold transient drag state. A drag must begin with
 * OnDragStarted, which seeds ResizingContainerBounds, before OnDragDelta clamps each step against
 * the parent cell's limits and turns the result into a margin. Filter changes arrive from
 * SetFilter or from drops and push undo operations onto the shared UndoRedoManager first.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PostflopDiagramCellContentViewModel : ViewModelBase<PostflopDiagramCellContent>, IDragObserverViewModel, IResizableCellContent, IFilterContainer, IDropReceiver<Model.Filter>, IDropReceiver<StatsTableCellViewModel>
   {
		#region fields

		private readonly UndoRedoManager undoRedoManager;
		private StatsTableCellViewModel parentCell;
		private readonly IDragObserver dragObserver;
		private int filterId;
		private Thickness containerMargin;
		private RectViewModel resizingContainerBounds;
		private RectViewModel highlightingRectBounds;
		private bool isVertical;
		private bool showPercents;
		private bool showHandsCount;
		private bool showWeakHandsPercent;
		private bool indicatorsHasEqualSizes;
		private bool divideValuesByWtsd;
		private string filterName;

		#endregion

		/// <summary>
		/// The model is passed to the base with false and copied into properties only when setModel
		/// is true; the drag controller is given this instance so it can act on the content during
		/// resizes.
		/// </summary>
		public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel parentCell, UndoRedoManager undoRedoManager, bool setModel) : base(model, false, parentCell)
		{
			this.undoRedoManager = undoRedoManager;
			this.parentCell = parentCell;
			dragObserver = new ResizableCellContentController { CellContent = this };
			if (setModel)
				SetModel(model);
		}

		#region properties

		public StatsTableCellViewModel ParentCell
		{
			get { return parentCell; }
			set { parentCell = value; }
		}

		#endregion

		/// <summary>
		/// Order matters when a model has both ShowPercents and ShowHandsCount true: ShowHandsCount
		/// is assigned second and its setter clears ShowPercents, so hand counts win.
		/// </summary>
		public override void SetModel(PostflopDiagramCellContent model)
      {
         FilterId = model.FilterId;
         IsVertical = model.IsVertical;
         ShowPercents = model.ShowPercents;
         ShowHandsCount = model.ShowHandsCount;
         ShowWeakHandsPercent = model.ShowWeakHandsPercent;
         IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
         DivideValuesByWtsd = model.DivideValuesByWtsd;
      }

      /// <summary>
      /// Writes into the supplied model instance and returns that same instance rather than a new
      /// one.
      /// </summary>
      public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
      {
         model.FilterId = FilterId;
         model.IsVertical = IsVertical;
         model.ShowPercents = ShowPercents;
         model.ShowHandsCount = ShowHandsCount;
         model.ShowWeakHandsPercent = ShowWeakHandsPercent;
         model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
         model.DivideValuesByWtsd = DivideValuesByWtsd;

         return model;
      }

      #region IResizableCellContent Members

      public int FilterId
      {
         get
         {
            return filterId;
         }
         set
         {
            // The name is looked up from the id, so a missing entity leaves FilterName null.
            filterId = value;

            var filter = value.GetEntity<Model.Filter>();
            FilterName = filter == null ? null : filter.Name;

            RaisePropertyChanged("FilterId");
         }
      }

      [CompareIgnore]
      public Thickness ContainerMargin
      {
         get
         {
            return containerMargin;
         }
         set
         {
            containerMargin = value;
            RaisePropertyChanged("ContainerMargin");
         }
      }

      [CompareIgnore]
      public RectViewModel ResizingContainerBounds
      {
         get
         {
            return resizingContainerBounds;
         }
         set
         {
            resizingContainerBounds = value;
            RaisePropertyChanged("ResizingContainerBounds");
         }
      }

      [CompareIgnore]
      public RectViewModel HighlightingRectBounds
      {
         get
         {
            return highlightingRectBounds;
         }
         set
         {
            highlightingRectBounds = value;
            RaisePropertyChanged("HighlightingRectBounds");
         }
      }

      /// <summary>
      /// Pushes an undo operation that restores the previous parent before switching, so buf must
      /// be captured before ParentCell changes.
      /// </summary>
      public void SetParentCell(StatsTableCellViewModel cell)
      {
	      var buf = ParentCell;
	      var operation =
		      new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetParentCell(buf));
	      undoRedoManager.Push(operation, this, "");
	      ParentCell = cell;
      }

      public bool IsVertical
      {
         get
         {
            return isVertical;
         }
         set
         {
            isVertical = value;
            RaisePropertyChanged("IsVertical");
         }
      }

      public bool ShowPercents
      {
         get
         {
            return showPercents;
         }
         set
         {
            showPercents = value;
            // Percents and hand counts are mutually exclusive; the inner setter receives false, so
            // it does not call back into this one.
            if (value)
            {
               ShowHandsCount = false;
            }
            RaisePropertyChanged("ShowPercents");
         }
      }

      public bool ShowHandsCount
      {
         get
         {
            return showHandsCount;
         }
         set
         {
            showHandsCount = value;
            // Mirror of ShowPercents: turning hand counts on turns percents off.
            if (value)
            {
               ShowPercents = false;
            }
            RaisePropertyChanged("ShowHandsCount");
         }
      }

      public bool ShowWeakHandsPercent
      {
         get
         {
            return showWeakHandsPercent;
         }
         set
         {
            showWeakHandsPercent = value;
            RaisePropertyChanged("ShowWeakHandsPercent");
         }
      }

      public bool IndicatorsHasEqualSizes
      {
         get
         {
            return indicatorsHasEqualSizes;
         }
         set
         {
            indicatorsHasEqualSizes = value;
            RaisePropertyChanged("IndicatorsHasEqualSizes");
         }
      }

      public bool DivideValuesByWtsd
      {
         get
         {
            return divideValuesByWtsd;
         }
         set
         {
            divideValuesByWtsd = value;
            RaisePropertyChanged("DivideValuesByWtsd");
         }
      }

      public string FilterName
      {
         get
         {
            return filterName;
         }
         set
         {
            filterName = value;
            RaisePropertyChanged("FilterName");
         }
      }

      #endregion

      #region IDragObserverViewModel Members

      /// <summary>
      /// Resets the margin and starts the resize rectangle at the content's current size at origin
      /// 0,0; OnDragDelta relies on this rectangle being set.
      /// </summary>
      public void OnDragStarted(double actualWidth, double actualHeight)
      {
         dragObserver.OnDragStarted();
         ContainerMargin = new Thickness();
         ResizingContainerBounds = new RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
      }

      public void OnDragCompleted()
      {
	      // Runs the controller's completion and both resets inside one undo transaction, which
	      // ends when the using block disposes it.
	      using (new UndoTransaction(undoRedoManager, "PostlopDiagram.OnDragCompleted"))
	      {
		      dragObserver.OnDragCompleted();
		      ContainerMargin = new Thickness();
		      HighlightingRectBounds = new RectViewModel(new Rect());
	      }
      }

      public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
      {
         // Moves from stretch-aligned thumbs are ignored, so only corner and side thumbs resize.
         if (thumbHorizontalAlignment == HorizontalAlignment.Stretch || thumbVerticalAlightment == VerticalAlignment.Stretch)
            return;

         var deltaSize = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, thumbHorizontalAlignment, thumbVerticalAlightment);
         var minContainerBounds = ParentCell.GetMinResizingContainerBounds();
         var maxContainerBounds = ParentCell.GetMaxResizingContainerBounds();
         // Width and height are floored at 0 before clamping so a large inward drag cannot produce
         // a negative size.
         var newContainerBounds = new Rect(
            ResizingContainerBounds.X + deltaSize.X,
            ResizingContainerBounds.Y + deltaSize.Y,
            Math.Max(0, ResizingContainerBounds.Width + deltaSize.Width),
            Math.Max(0, ResizingContainerBounds.Height + deltaSize.Height));

         // Each component is clamped to the parent's min and max bounds; if a min exceeds its max,
         // the max wins. Example: X 10 with delta -15 gives -5, raised to a min X of 0.
         ResizingContainerBounds = new RectViewModel(
            new Rect(
               Math.Min(maxContainerBounds.X, Math.Max(minContainerBounds.X, newContainerBounds.X)),
               Math.Min(maxContainerBounds.Y, Math.Max(minContainerBounds.Y, newContainerBounds.Y)),
               Math.Min(maxContainerBounds.Width, Math.Max(minContainerBounds.Width, newContainerBounds.Width)),
               Math.Min(maxContainerBounds.Height, Math.Max(minContainerBounds.Height, newContainerBounds.Height))));

         // Right and bottom margins are what remains of the parent after the rectangle. Example:
         // parent width 100, X 10, width 60 gives margin 10, _, 30, _.
         ContainerMargin = new Thickness(
            ResizingContainerBounds.X,
            ResizingContainerBounds.Y,
            -ResizingContainerBounds.X - ResizingContainerBounds.Width + ParentCell.ActualWidth,
            -ResizingContainerBounds.Y - ResizingContainerBounds.Height + ParentCell.ActualHeight);

         dragObserver.OnDragDelta();
      }

      #endregion

      #region IFilterContainer Members

      public void SetFilter(Model.Filter filter)
      {
	      // The old id is captured before changing so that undo can reapply the previous filter by
	      // looking it up again.
	      var filterIdBuf = FilterId;
	      var operation = new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetFilter(filterIdBuf.GetEntity<Model.Filter>()));
	      undoRedoManager.Push(operation, this, "PostflopDiagram.SetFilter");

         // A null filter stores id 0 and a null name; FilterName is set again after the FilterId
         // setter's own lookup so it takes the passed filter's name.
         FilterId = (int?)filter?.Id ?? 0;
         FilterName = filter?.Name;
      }

      #endregion

      #region IDropReceiver<Filter> Members

      /// <summary>
      /// Clears highlighting in the parent table and accepts any filter.
      /// </summary>
      public bool OnDragOver(Model.Filter obj)
      {
         ParentCell.ParentTable.UnhighlightAllCells();
         return true;
      }

      public void Receive(Model.Filter filter)
      {
         SetFilter(filter);
      }

      #endregion

      #region IDropReceiver<StatsTableCellViewModel> Members

      /// <summary>
      /// Accepts a dropped cell only if its content implements IMultiEntityContainer of filters.
      /// </summary>
      public bool OnDragOver(StatsTableCellViewModel cell)
      {
         ParentCell.ParentTable.UnhighlightAllCells();
         return cell.Content is IMultiEntityContainer<Model.Filter>;
      }

      public void Receive(StatsTableCellViewModel cell)
      {
         // Takes the dropped cell's filter id, looks up the entity and applies it through
         // SetFilter, so the drop can be undone.
         SetFilter(cell.GetFilterId().GetEntity<Model.Filter>());
      }

      #endregion
   }
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A stats table: a grid with a logical cell for each of the table's cells it can show (filter
	/// and expression stats, texts, hands counter, badges, postflop diagrams, the player's own
	/// values and the notes icon), placed at the cell's
	/// row and column. When the player folds, the cells hidden on fold are taken out until the fold
	/// is rolled back.
	/// </summary>
	public class StatsTableViewLogical : GridLogical
	{
		public readonly StatsTable StatTable;
		private readonly Dictionary<FrameworkElementLogical, StatsTableCell> _cells = new Dictionary<FrameworkElementLogical, StatsTableCell>();
		private readonly List<FrameworkElementLogical> _removedCellsDueToPlayerFold = new List<FrameworkElementLogical>();

		public StatsTableViewLogical(StatsTable statsTable, StatisticsViewData data, StatisticsViewContext context)
		{
			StatTable = statsTable;
			for (int i = 0; i < statsTable.Cells.Count; i++)
			{
				var cell = statsTable.Cells[i];
				var logical = CreateCellLogical(cell.Content, i, cell.Row, data, context);
				if (logical == null)
					continue;

				_cells.Add(logical, cell);
				AddLogicalChild(logical);
			}
		}

		public bool HasRemovedCellsDueToPlayerFold => _removedCellsDueToPlayerFold.Count > 0;

		private static FrameworkElementLogical CreateCellLogical(ProtoObject content, int orderId, int rowId, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (content)
			{
				case StatCellContent<ExpressionStat> expressionStat:
					var expressionLogical = new ExpressionStatCellContentViewLogical(expressionStat, data, context);
					expressionLogical.Update();
					return expressionLogical;
				case StatCellContent stat:
					var filterLogical = new FilterCellContentViewLogical(stat.EntityId.GetEntity<Filter>(), orderId, rowId, 0, 0);
					filterLogical.Update(stat, data, context);
					return filterLogical;
				case TextCellContent text:
					return new TextBlockLogical { Text = text.Text, FontOptions = text.FontOptions, HorizontalAlignment = text.HorizontalAlignment, VerticalAlignment = text.VerticalAlignment };
				case HandsCounterCellContent handsCounter:
					return new TextBlockLogical { Text = Workflow.Get<HandsCounterDataProvider>().GetHandsCount(data.GameTypeStatData, handsCounter.FilterId, data.HandsCount).ToString() };
				case SystemStatCellContent systemStat:
					return new SystemStatCellContentViewLogical(systemStat, data, context);
				case NotesIconCellContent _:
					return new NotesIconCellContentViewLogical(data);
				case BadgeCellContent badge:
					return new BadgeCellContentViewLogical(badge, data);
				case PostflopDiagramCellContent postflopDiagram:
					return new PostflopDiagramViewLogical(postflopDiagram, data);
				default:
					return null;
			}
		}

		public override FrameworkElement GetRootView()
		{
			var grid = new Grid();
			foreach (var _ in Enumerable.Range(0, StatTable.Cells.Select(x => x.Row + 1).DefaultIfEmpty().Max()))
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			foreach (var _ in Enumerable.Range(0, StatTable.Cells.Select(x => x.Column + 1).DefaultIfEmpty().Max()))
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			return grid;
		}

		/// <summary>
		/// Puts the cell's view at its row and column, and wires its popups.
		/// </summary>
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			var logical = ManualTreeHelper.GetLogicalView(child);
			if (logical != null && _cells.TryGetValue(logical, out var cell))
			{
				Grid.SetRow(child, cell.Row);
				Grid.SetColumn(child, cell.Column);
			}
			base.AddChild(rootView, child);
			(logical as IAssignPopupHelper)?.AssignPopup(child);
		}

		public bool HasCellsToShowAfterFold()
		{
			return Children.Any(x => _cells[x].DisplayOptions?.HideWhenPlayerFolded != true);
		}

		public void OnPlayerFolded()
		{
			foreach (var logical in Children.Where(x => _cells[x].DisplayOptions?.HideWhenPlayerFolded == true).ToList())
			{
				RemoveLogicalChild(logical);
				_removedCellsDueToPlayerFold.Add(logical);
			}
			RequiresUpdate = true;
		}

		/// <summary>
		/// Brings back the cells taken out on fold whose display options the player's data hits
		/// again; they are built anew.
		/// </summary>
		public void OnPlayerFoldRollback(PlayerDynamicDisplayData displayData)
		{
			foreach (var logical in _removedCellsDueToPlayerFold.Where(x => DisplayOptionsHelper.HitsDynamicOptions(_cells[x].DisplayOptions, displayData)).ToList())
			{
				logical.IsInitialized = false;
				AddLogicalChild(logical);
				_removedCellsDueToPlayerFold.Remove(logical);
			}
			RequiresUpdate = true;
		}

		public string GetCellsString()
		{
			return string.Join(" ", Children.Select(x => x.ToString()));
		}
	}
}

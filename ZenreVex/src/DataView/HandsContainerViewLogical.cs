/*
 * Turns statistics data into WPF elements for a hand list and for badges.
 * HandsContainerViewLogical builds a HandListView from the hand ids in the stat data. On each
 * stat-data change it queues the newest hand id and sets RequiresUpdate; UpdateRootView then loads
 * the queued hands, puts them at the top of the existing list and empties the queue.
 * BadgeViewLogical draws one badge as either text or an image. BadgeCellContentViewLogical keeps a
 * visibility flag that activation events switch, and draws the badge or a collapsed placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataView.HandList;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Mutations;

namespace ZenreVex.DataView
{
	public class HandsContainerViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData _stats;
		private readonly StatisticsViewContext _context;

		private readonly Size _size;
		private readonly Filter _filter;
		private readonly bool _isPostflop;
		private readonly bool? _preflopAction;
		/// <summary>
		/// Hand ids waiting to be added to the list. OnFilterStatDataChanged appends to it, and
		/// UpdateRootView reads it and then clears it.
		/// </summary>
		private readonly List<int> _detectedNewHandsIds;

		private const int MAX_HANDS = 500;

		public HandsContainerViewLogical( StatisticsViewData stats, StatisticsViewContext context, Filter filter, Size size, bool isPostflop, bool? preflopAction )
		{
			_stats = stats;
			_context = context;
			_filter = filter;
			_size = size;
			_isPostflop = isPostflop;
			_preflopAction = preflopAction;
			_detectedNewHandsIds = new List<int>();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void OnFilterStatDataChanged()
		{
			// Casting to int? before LastOrDefault means a missing or empty list gives null rather
			// than 0, so it cannot be mistaken for a real hand id.
			int? GetNewestHandIdInStat()
			{
				//If stat files is from preflop filter
				if ( _filter.IsPreflopFilter() )
				{
					// An empty list yields no id, so the newest-hand lookup returns null when the
					// collection is present but holds no cell or hand entry.
					return _stats.StatData?.PreflopDiagramData?.PreflopCellDatas?.Select( x => ( int? ) x.HandId ).LastOrDefault();
				}

				//Else if stat file in total or postflop
				return _stats.StatData?.PostflopDiagramData?.HandsIds?.Select( x => ( int? ) x.HandId ).LastOrDefault();
			}

			// With no filter nothing is queued, because the local function above needs _filter to
			// choose its source.
			if ( _filter == null )
			{
				return;
			}

			var newestHandIdInStat = GetNewestHandIdInStat();

			// Each call queues at most one id, the last one in the list. If a change adds three
			// hands, only the newest of them is queued.
			if ( newestHandIdInStat.HasValue )
			{
				_detectedNewHandsIds.Add( newestHandIdInStat.Value );
				RequiresUpdate = true;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public override FrameworkElement UpdateRootView( FrameworkElement rootView )
		{
			//Load from database
			var handList = ( HandViewsLazyCollection ) ( ( HandListView ) rootView ).DataContext;
			// Ids whose hand is already in the list, matched on IdInDatabase, are skipped. Each
			// check scans the whole list.
			foreach ( var hand in _detectedNewHandsIds
				.Where( x => !handList.Any(  y => y.Hand.IdInDatabase == x ) )
				.ToHandsFromDatabase( true, true ) )
			{
				//get filter group
				Model.FilterGroup filterGroup; 
				// Hands from a preflop filter get no filter group.
				if ( _filter.IsPreflopFilter() )
				{
					filterGroup = null;
				}
				else
				{
					var temp = _stats.StatData?.PostflopDiagramData.HandsIds;
					if ( temp != null )
					{
						// Last with a predicate throws if no entry matches this hand id, so every
						// queued id must still be in HandsIds. When an id appears more than once,
						// the group comes from its last entry.
						filterGroup = temp.Last( x => x.HandId == hand.IdInDatabase ).FilterGroupId.Cast<int>().GetEntity<Model.FilterGroup>();
					}
					else
					{
						filterGroup = null;
					}
				}

				// Inserting at index 0 puts the hands in reverse queue order. Queued ids [10, 11]
				// leave the list starting with 11, then 10.
				handList.Insert( 0, new HandViewProps
				{
					Hand     = hand,
					PlayerInFocus = _stats.Nickname,
					Group    = filterGroup,
				}.WithReplayerHandListProvider( handList ) );
			}
			// Clearing stops the same ids from being loaded again on the next update.
			_detectedNewHandsIds.Clear();
			// Returns the same view it was given, now changed in place.
			return( HandListView ) rootView;
		}

		/// <summary>
		/// Constructs HandListView, setting attached properties then
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public override FrameworkElement GetRootView()
		{
			HandListView processed = null;

			// Without stat data or a filter, processed stays null and an empty HandListView is
			// returned below.
			if ( _stats.StatData != null && _filter != null )
			{
				// In this branch the ids come from the preflop diagram data, limited by
				// _preflopAction.
				if ( _isPostflop )
				{
					if ( _stats.StatData.PreflopDiagramData != null )
					{
						var handsIds = _stats.StatData?.PreflopDiagramData.GetHandsIdsAll( _preflopAction );
						
						processed = HandListView.Create( HandIdViewProps.FromHandIds( handsIds,
							builder => builder
							   .Player( _stats.Player.Nickname )
							   .DetectPlayerBasedOnFilter( _context.IsRangeResearchReport )
							   .Filter( _filter.Id )
							   .NoteGroups( _context.NoteGroups ) ) );
					}
				}
				else
				{
					if ( _stats.StatData.PostflopDiagramData != null && _stats.StatData.PostflopDiagramData.HandsIds != null )
					{
						// Duplicate hand ids are reduced to one entry before each one gets its
						// player, group, note groups and filter.
						processed = HandListView.Create( _stats.StatData.PostflopDiagramData.HandsIds  //Distinct hands ids
									   .DistinctBy( x => x.HandId, x => x.HandId )
									   .Select( x =>
										new HandIdViewPropsBuilder( x.HandId )
											   .Player( _stats.Nickname )
											   .DetectPlayerBasedOnFilter( _context.IsRangeResearchReport )
											   .Group( x.FilterGroupId
												  .GetFilterGroupLongId()
												  .GetEntity<FilterGroup>() )
											   .NoteGroups( _context.NoteGroups )
											   .Filter( _filter.Id )
											   .Build() )
									   .ToList() );
					}
				}
			}
			
			var handListView = processed ?? new HandListView();

			return (
				   this.SetProperties( handListView )
				   ).With( x =>
				   {
					   // The list is capped at the size given to the constructor.
					   x.MaxWidth = _size.Width;
					   x.MaxHeight = _size.Height;
				   } );
		}
	}

	public class BadgeViewLogical : FrameworkElementLogical
	{
		private readonly Badge _badge;

		public static ImageCache ImageCache = Workflow.Get<ImageCache>();
		/// <summary>
		/// Must be set before GetRootView is called; it is only read there.
		/// </summary>
		public bool DisplayTooltip;

		public BadgeViewLogical( Badge badge )
		{
			_badge = badge;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public override FrameworkElement GetRootView()
		{
			// Text badges size to their text. Only image badges get the fixed square size from
			// config.
			if ( _badge.IsText )
			{
				return new Border
				{
					Child = new TextBlock
					{
						Text = _badge.Text,
					}.WithFontOptions( _badge.FontOptions ),
					Background = _badge.Background.ToBrush(),
					ToolTip = DisplayTooltip ? _badge.Name : null,
				}.WithBorderOptions( _badge.Border );
			}

			var result = new Border().WithBorderOptions( _badge.Border );
			result.Height = ConfigDataViewGeneral.I.BadgesSize;
			result.Width = ConfigDataViewGeneral.I.BadgesSize;
			// The image is loaded only when the file exists. Otherwise the badge shows just its
			// background and border.
			if ( _badge.ImageFileName != null && System.IO.File.Exists( _badge.ImageFilePath ) )
			{
				result.Child = new Image
				{
					Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( _badge.ImageFilePath ) )
				};
			}
			result.Background = _badge.Background.ToBrush();
			if (DisplayTooltip)
			{
				result.ToolTip = _badge.Name;
			}
			return result;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public override string ToString()
		{
			// The null-conditional lets this work even when there is no badge.
			return $"[B: {_badge?.Name}]";
		}
	}

	public class BadgeCellContentViewLogical : FrameworkElementLogical
	{
		private readonly BadgeCellContent _badgeContent;

		private static readonly BadgesCache _badgesCache = Workflow.Get<BadgesCache>();

		public bool IsVisible;
		private StatisticsViewContext Context;
		private readonly StatisticsViewData _stats;

		/// <summary>
		/// The badge shows from the start when its condition holds for the player's stats.
		/// </summary>
		public BadgeCellContentViewLogical( BadgeCellContent badgeContent, StatisticsViewData stats )
		{
			_badgeContent = badgeContent;
			_stats = stats;
			// "is true" hides the badge when the evaluation gives false, null, or anything that is
			// not a boolean.
			IsVisible = Expressions.Custom.ExpressionHelper.TryEvaluate( badgeContent.Badge?.StatisticalExpression, stats.GameTypeStatData ) is true;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void OnBadgeDeactivated()
		{
			// RequiresUpdate is raised only when the flag actually changes, so repeated events
			// cause no redundant redraw.
			if ( IsVisible )
			{
				IsVisible = false;
				RequiresUpdate = true;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void OnBadgeActivated()
		{
			if ( !IsVisible )
			{
				IsVisible = true;
				RequiresUpdate = true;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public override FrameworkElement GetRootView()
		{
			if (IsVisible)
			{
				return this.SetProperties(
					new BadgeViewLogical( _badgeContent.Badge )
					{
						DisplayTooltip = !_badgeContent.IsPopupAssigned || _badgeContent.AssignedPopupId == 0,
					}.GetRootView());
			}
			// A collapsed element, rather than null, keeps a valid element in the cell while the
			// badge is hidden.
			return new FrameworkElement { Visibility = Visibility.Collapsed };
		}
	}
}

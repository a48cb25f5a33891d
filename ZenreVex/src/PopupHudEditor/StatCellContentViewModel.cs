/*
 * Edits a stat cell content that refers to a multi-entity by id. It exposes the name, font
 * options, color ranges, filter-based coloring, vs-hero flags, alignment and assigned popup as
 * properties that raise change notifications. SetModel, which the constructor calls, copies the
 * model into these properties, and GetModel writes them back into a given model, turning empty
 * color ranges into null and dropping popups without an id. ColorRanges and FilterToGetColor are
 * built from the model on first read. The clone and edit commands hand the current EntityId to
 * MultiEntityCellContentHelper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IHasAlignment, IMultiEntityContainer<T>, IMultiEntityContainer, IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute, IHasTemplatableFontOptionsViewModel where T : MultiEntity
	{
		/// <summary>
		/// Passed to each font options view model that SetModel builds.
		/// </summary>
		private readonly UndoRedoManager undoRedoManager;

		private string name;

		private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;

		private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges;

		private bool isColorDependsOnAnotherFilter;

		private SelectableMultiEntityViewModel<Filter> filterToGetColor;

		private bool showVsHeroInScopes;

		private bool substituteByVsHero;

		private HorizontalAlignment horizontalAlignment;

		private VerticalAlignment verticalAlignment;

		private bool isPopupAssigned;

		private AssignedPopupDialogViewModel assignedPopupDialog;

		private int entityId;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.name = value;
				base.RaisePropertyChanged("Name");
			}
		}

		public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fontOptions;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.fontOptions = value;
				base.RaisePropertyChanged("FontOptions");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.colorRanges == null)
				{
					// Built from the model on first read, from an empty list if the model has
					// none. The setter replaces it without touching the model.
					this.colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(base.Model.ColorRanges ?? new List<ColorRange>(), null, null);
				}
				return this.colorRanges;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.colorRanges = value;
				base.RaisePropertyChanged("ColorRanges");
			}
		}

		public bool IsColorDependsOnAnotherFilter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isColorDependsOnAnotherFilter;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isColorDependsOnAnotherFilter = value;
				base.RaisePropertyChanged("IsColorDependsOnAnotherFilter");
			}
		}

		public SelectableMultiEntityViewModel<Filter> FilterToGetColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.filterToGetColor == null)
				{
					// Built on first read, wrapping whatever GetEntity returns for the model's
					// dependency id.
					this.filterToGetColor = new SelectableMultiEntityViewModel<Filter>(MultyEntityExtensions.GetEntity<Filter>(base.Model.ColorRangesDependancyId), true, null);
				}
				return this.filterToGetColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.filterToGetColor = value;
				base.RaisePropertyChanged("FilterToGetColor");
			}
		}

		public bool ShowVsHeroInScopes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.showVsHeroInScopes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.showVsHeroInScopes = value;
				base.RaisePropertyChanged("ShowVsHeroInScopes");
			}
		}

		public bool SubstituteByVsHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.substituteByVsHero;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.substituteByVsHero = value;
				base.RaisePropertyChanged("SubstituteByVsHero");
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.horizontalAlignment;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.horizontalAlignment = value;
				base.RaisePropertyChanged("HorizontalAlignment");
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.verticalAlignment;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.verticalAlignment = value;
				base.RaisePropertyChanged("VerticalAlignment");
			}
		}

		public bool IsPopupAssigned
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isPopupAssigned;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isPopupAssigned = value;
				// Turning the flag on creates the popup dialog from the model's assigned popup id,
				// but only if no dialog exists yet. Turning it off keeps the dialog, which is
				// reused if the flag is set again.
				if (value)
				{
					bool flag = this.AssignedPopupDialog == null;
					if (flag)
					{
						this.AssignedPopupDialog = new AssignedPopupDialogViewModel(base.Model.AssignedPopupId);
					}
				}
				base.RaisePropertyChanged("IsPopupAssigned");
			}
		}

		public AssignedPopupDialogViewModel AssignedPopupDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.assignedPopupDialog;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.assignedPopupDialog = value;
				base.RaisePropertyChanged("AssignedPopupDialog");
			}
		}

		public int EntityId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.entityId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.entityId = value;
				base.RaisePropertyChanged("EntityId");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
		{
			this.undoRedoManager = undoRedoManager;
			// undoRedoManager is assigned before SetModel runs, because SetModel passes it on to
			// the font options view model.
			this.SetModel(model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(StatCellContent<T> model)
		{
			MultiEntity multiEntity = MultyEntityExtensions.GetEntity<T>(model.EntityId);
			// When the entity is missing, Name reads "not found" while EntityId still holds the
			// model's id.
			string text = ((multiEntity != null) ? multiEntity.Name : null) ?? "not found";
			this.Name = text;
			this.EntityId = model.EntityId;
			try
			{
				// Missing model font options fall back to the defaults. If building the view model
				// throws InvalidOperationException, the defaults are used instead.
				this.FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(((model != null) ? model.TemplatableFontOptions : null) ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), this.undoRedoManager, null);
			}
			catch (InvalidOperationException)
			{
				this.FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), this.undoRedoManager, null);
			}
			// Only a valid filter id sets this flag; an invalid one leaves the current value
			// unchanged rather than clearing it.
			if (model.ColorRangesDependancyId.IsValidEntityId<Filter>())
			{
				this.IsColorDependsOnAnotherFilter = true;
			}
			// The model stores negated flags, so each one is inverted here and inverted back in
			// GetModel.
			this.ShowVsHeroInScopes = !model.DoNotShowVsHeroStatInScopes;
			this.SubstituteByVsHero = !model.DoNotSubstituteByVsHeroStat;
			this.HorizontalAlignment = model.HorizontalAlignment;
			this.VerticalAlignment = model.VerticalAlignment;
			// Set last: a true value creates the popup dialog from model.AssignedPopupId.
			this.IsPopupAssigned = model.IsPopupAssigned;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StatCellContent<T> GetModel(StatCellContent<T> model)
		{
			model.EntityId = this.EntityId;
			// Color ranges come from the view model and fall back to base.Model's list when that
			// yields null. An empty list is stored as null, for example after every range is
			// removed.
			model.ColorRanges = ((this.ColorRanges != null) ? this.ColorRanges.GetModel() : null) ?? base.Model.ColorRanges;
			bool flag = model.ColorRanges != null && model.ColorRanges.Count == 0;
			if (flag)
			{
				model.ColorRanges = null;
			}
			model.DoNotShowVsHeroStatInScopes = !this.ShowVsHeroInScopes;
			model.DoNotSubstituteByVsHeroStat = !this.SubstituteByVsHero;
			model.HorizontalAlignment = this.HorizontalAlignment;
			model.VerticalAlignment = this.VerticalAlignment;
			bool isColorDependsOnAnotherFilter = this.IsColorDependsOnAnotherFilter;
			if (isColorDependsOnAnotherFilter)
			{
				// When the flag is set but no filter is selected, the id becomes 0, the same value
				// used when the flag is off.
				int? filterId = this.FilterToGetColor?.GetModel()?.Id;
				model.ColorRangesDependancyId = filterId ?? 0;
			}
			else
			{
				model.ColorRangesDependancyId = 0;
			}
			// The popup counts as assigned only when the flag is set and the dialog holds a
			// nonzero id. Otherwise AssignedPopupId keeps whatever the passed model already had.
			model.IsPopupAssigned = (this.IsPopupAssigned && (((this.AssignedPopupDialog != null) ? this.AssignedPopupDialog.AssigenPopupId : 0) != 0));
			bool isPopupAssigned = model.IsPopupAssigned;
			if (isPopupAssigned)
			{
				model.AssignedPopupId = ((this.AssignedPopupDialog != null) ? this.AssignedPopupDialog.AssigenPopupId : 0);
			}
			model.TemplatableFontOptions = this.FontOptions.GetModelOrNull();
			return model;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object CloneExecute()
		{
			// Returns the helper's clone without changing this cell, unlike
			// CloneAndReplaceExecute.
			MultiEntityCellContentHelper<T> multiEntityCellContentHelper = new MultiEntityCellContentHelper<T>();
			return multiEntityCellContentHelper.CloneExecute(this.EntityId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object CloneAndReplaceExecute()
		{
			MultiEntityCellContentHelper<T> multiEntityCellContentHelper = new MultiEntityCellContentHelper<T>();
			T result = multiEntityCellContentHelper.CloneExecute(this.EntityId);
			// After a successful clone, the cell switches to the new entity's id and name. A null
			// result leaves the cell unchanged and is returned as null.
			if (result != null)
			{
				this.EntityId = result.Id;
				this.Name = result.Name;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EditExecute()
		{
			// Edits the entity identified by the current EntityId.
			MultiEntityCellContentHelper<T> multiEntityCellContentHelper = new MultiEntityCellContentHelper<T>();
			multiEntityCellContentHelper.EditExecute(this.EntityId);
		}
	}
}

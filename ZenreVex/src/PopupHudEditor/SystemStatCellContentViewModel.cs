/*
 * Abstract view model for a system stat cell's content, editing font options, color ranges, a
 * filter that color can depend on, alignment and an assigned popup. SetModel copies model values
 * into the properties, while the color ranges, the color filter selection and the popup dialog are
 * built lazily from Model on first use. GetModel writes the edited state back into a passed model,
 * turning empty or incomplete choices into null or 0. Name is supplied by each subclass and also
 * serves as ToString.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public abstract class SystemStatCellContentViewModel : ViewModelBase<SystemStatCellContent>, IHasAlignment, IHasTemplatableFontOptionsViewModel
    {
        private readonly UndoRedoManager undoRedoManager;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges;
        private bool isColorDependsOnAnotherFilter;
        private SelectableMultiEntityViewModel<Filter> filterToGetColor;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private bool isPopupAssigned;
        private AssignedPopupDialogViewModel assignedPopupDialog;

        /// <summary>
        /// SetModel runs here only when setModel is true; otherwise the properties stay unset until
        /// SetModel is called.
        /// </summary>
        protected SystemStatCellContentViewModel(SystemStatCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            if (setModel)
                SetModel(model);
        }

        public abstract string Name { get; }

        public override void SetModel(SystemStatCellContent model)
        {
            try
            {
                // A null model yields a default font options template; if construction throws
                // InvalidOperationException, the default template is used instead.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x), undoRedoManager);
            }
            catch (InvalidOperationException)
            {
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
            }

            // Only ever turns the dependency flag on, never off, so a later SetModel without a
            // valid filter id leaves an earlier true value.
            if (model.ColorRangesDependancyId.IsValidEntityId<Filter>())
                IsColorDependsOnAnotherFilter = true;

            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            IsPopupAssigned = model.IsPopupAssigned;
        }

        public override SystemStatCellContent GetModel(SystemStatCellContent model)
        {
            // The ColorRanges getter builds its list on demand, so the fallback to Model's ranges
            // applies only after ColorRanges was set to null.
            model.ColorRanges = ColorRanges?.GetModel() ?? base.Model.ColorRanges;
            // An empty list is stored as null, e.g. after the user removes every range.
            if (model.ColorRanges != null && model.ColorRanges.Count == 0)
            {
                model.ColorRanges = null;
            }
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            // 0 means no dependency: it is written when the flag is off or no filter is selected.
            if (IsColorDependsOnAnotherFilter)
            {
                model.ColorRangesDependancyId = FilterToGetColor?.GetModel()?.Id ?? 0;
            }
            else
            {
                model.ColorRangesDependancyId = 0;
            }

            // The flag counts only with a nonzero popup id; when it ends up false, AssignedPopupId
            // keeps whatever the model already held.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
            {
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
            }

            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            return model;
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get => fontOptions;
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            get
            {
                // Built on first read from Model's ranges, or an empty list when those are null.
                if (colorRanges == null)
                {
                    colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new System.Collections.Generic.List<ColorRange>());
                }

                return colorRanges;
            }
            set
            {
                colorRanges = value;
                RaisePropertyChanged(nameof(ColorRanges));
            }
        }

        public bool IsColorDependsOnAnotherFilter
        {
            get => isColorDependsOnAnotherFilter;
            set
            {
                isColorDependsOnAnotherFilter = value;
                RaisePropertyChanged(nameof(IsColorDependsOnAnotherFilter));
            }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColor
        {
            get
            {
                if (filterToGetColor == null)
                {
                    // Created on first read from the entity that the model's dependency id points
                    // to.
                    filterToGetColor = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
                }

                return filterToGetColor;
            }
            set
            {
                filterToGetColor = value;
                RaisePropertyChanged(nameof(FilterToGetColor));
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get => horizontalAlignment;
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get => verticalAlignment;
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        public bool IsPopupAssigned
        {
            get => isPopupAssigned;
            set
            {
                isPopupAssigned = value;
                // The dialog is created the first time the flag turns on, from the model's popup
                // id; turning the flag off keeps the dialog, so re-enabling restores the earlier
                // choice.
                if (value && AssignedPopupDialog == null)
                {
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                }

                RaisePropertyChanged(nameof(IsPopupAssigned));
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            get => assignedPopupDialog;
            set
            {
                assignedPopupDialog = value;
                RaisePropertyChanged(nameof(AssignedPopupDialog));
            }
        }

        /// <summary>
        /// Shows the subclass's Name wherever the object is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}

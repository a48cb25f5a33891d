/*
 * View model for a TextCellContent in the popup HUD editor. SetModel copies the model's text, font
 * options, alignment and popup flag into bindable properties, and GetModel writes the current
 * state back into a given or new TextCellContent. Color ranges and the color filter are not loaded
 * in SetModel; they are built from Model the first time they are read. Text edits push undo steps
 * onto the shared UndoRedoManager, but only after SetModel has finished loading.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewModel : global::Common.ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel,
        IHasAlignment
    {
        #region Fields

        private readonly UndoRedoManager undoRedoManager;
        private bool ignoreEvents;
        private string text;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges;
        private SelectableMultiEntityViewModel<Filter> filterToGetColors;
        private VerticalAlignment verticalAlignment;
        private HorizontalAlignment horizontalAlignment;
        private bool isPopupAssigned;
        private AssignedPopupDialogViewModel assignedPopupDialog;

        private string editableCharBuf;

        private bool isInEditMode = false;
        #endregion

        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool isInEditMode = false) : base(model, false, parent)
        {
            // This must be assigned before SetModel runs, because the font options view model
            // built there receives the same manager.
            this.undoRedoManager = undoRedoManager;
            this.isInEditMode = isInEditMode;
            SetModel(model);
        }

        #region Methods

        public override void SetModel(TextCellContent model)
        {
            // While this flag is set, the Text setter records no undo step, so loading a model
            // does not become an undoable edit. It is cleared at the end of this method.
            ignoreEvents = true;
            Text = model?.Text;

            try
            {
                // The model's font options are used only when IsValid returns true. A null model,
                // null options or invalid options all fall back to the default font options.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                    model?.TemplatableFontOptions?.IsValid() == true
                        ? model.TemplatableFontOptions
                        : new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x),
                    undoRedoManager);
            }
            catch (InvalidOperationException)
            {
                // If building the view model throws InvalidOperationException, the cell falls back
                // to the default font options instead of failing to load.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                    new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x),
                    undoRedoManager);
            }

            // With a null model, alignment and the popup flag keep their current values. Setting
            // IsPopupAssigned here may create the popup dialog from Model.AssignedPopupId.
            if (model != null)
            {
                HorizontalAlignment = model.HorizontalAlignment;
                VerticalAlignment = model.VerticalAlignment;
                IsPopupAssigned = model.IsPopupAssigned;
            }

            ignoreEvents = false;
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            if (model == null)
            {
                model = new TextCellContent();
            }

            // A popup counts as assigned only if the flag is on and the dialog holds a non-zero
            // id. For example, flag true with id 0 stores false and leaves AssignedPopupId
            // untouched.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
            {
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
            }
            model.Text = Text;
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            // Reading ColorRanges can build it from the model on first use. An empty result is
            // stored as null rather than as an empty list.
            model.ColorRanges = ColorRanges?.GetModel();
            if (model.ColorRanges != null && model.ColorRanges.Count == 0)
                model.ColorRanges = null;
            // Stores 0 when no filter is selected or the selection has no model.
            model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? 0;
            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;

            return model;
        }

        #endregion

        #region Properties

        public string Text
        {
            get => text;
            set
            {
                if (!ignoreEvents && text != value)
                {
                    // An undo step is pushed only outside SetModel, only when the value really
                    // changes, and only if a manager exists. The assignment and notification below
                    // happen in every case.
                    if (undoRedoManager != null)
                    {
                        // The old text is copied into a local so the undo action restores the
                        // value from before this edit, not the current field.
                        var textBuf = text;
                        undoRedoManager.Push(x => x.Text = textBuf, this, "");
                    }
                }

                text = value;
                RaisePropertyChanged(nameof(Text));
            }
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
            // The list is created lazily on the first read, from Model.ColorRanges or from an
            // empty list, and is then cached.
            get => colorRanges ?? (colorRanges =
                       new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ??
                                                                          new List<ColorRange>()));
            set
            {
                colorRanges = value;
                RaisePropertyChanged(nameof(ColorRanges));
            }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColors
        {
            // The filter entity is resolved from ColorRangesDependancyId on the first read and
            // then cached.
            get => filterToGetColors ?? (filterToGetColors =
                       new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true));
            set
            {
                filterToGetColors = value;
                RaisePropertyChanged(nameof(FilterToGetColors));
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

        public HorizontalAlignment HorizontalAlignment
        {
            get => horizontalAlignment;
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public bool IsPopupAssigned
        {
            get => isPopupAssigned;
            set
            {
                isPopupAssigned = value;
                // The dialog is created only the first time the flag turns on. Turning the flag
                // off keeps the dialog, and GetModel then ignores its id.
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
        /// This is plain storage and raises no change notification.
        /// </summary>
        public string EditableCharBuf {
            get { return editableCharBuf; }
            set { editableCharBuf = value; }
        }
        public bool IsInEditMode
        {
            get => isInEditMode;
            set
            {
                // A notification is raised only when the value actually changes.
                if (value != isInEditMode)
                {
                    isInEditMode = value;
                    RaisePropertyChanged(nameof(IsInEditMode));
                }
            }
        }
        #endregion

        public override string ToString()
        {
            // Returns the literal "null" when no text is set.
            return Text ?? "null";
        }
    }
}

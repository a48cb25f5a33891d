/*
 * Holds the state behind two dialogs: a 3x3 alignment picker and a color picker.
 * AlignmentDialogViewModel keeps nine flags, one per grid cell. Setting any flag through its
 * property raises PropertyChanged, which the instance itself listens to. From the flags it derives
 * a vertical and a horizontal alignment, then raises PreviewAlignmentChanged and AlignmentChanged.
 * Align goes the other way, turning an alignment pair into the matching flag. ColorDialogViewModel
 * keeps a color string as its model and raises SelectedColorChanged when the stored value changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class AlignmentDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Backing delegate for AlignmentChanged, invoked directly by OnIsReallyChanged through the
        /// explicit add/remove accessors. It is null while nothing is subscribed, hence the ?. at
        /// invocation.
        /// </summary>
        private Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> _alignmentChanged;

        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged
        {
            add
            {
                _alignmentChanged = (Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs>)Delegate.Combine(_alignmentChanged, value);
            }
            remove
            {
                _alignmentChanged = (Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs>)Delegate.Remove(_alignmentChanged, value);
            }
        }

        /// <summary>
        /// Raised before the VerticalAlignment and HorizontalAlignment properties are updated.
        /// Handlers therefore read the old values from those properties, while the event args carry
        /// the new ones.
        /// </summary>
        private Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> _previewAlignmentChanged;

        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged
        {
            add
            {
                _previewAlignmentChanged = (Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs>)Delegate.Combine(_previewAlignmentChanged, value);
            }
            remove
            {
                _previewAlignmentChanged = (Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs>)Delegate.Remove(_previewAlignmentChanged, value);
            }
        }


        public AlignmentDialogViewModel()
        {
            // This self-subscription drives the whole class: every flag setter's PropertyChanged
            // comes back into OnPropertyChanged. Without it, changing a flag would update neither
            // the alignment properties nor either event.
            PropertyChanged += OnPropertyChanged;
        }

        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal) : this()
        {
            // Runs after this(), so the self-subscription is already in place. The flag set here
            // goes through the normal path during construction, though no outside handler can be
            // attached yet.
            Align(vertical, horizontal);
        }

        private bool _isDisabled;

        private bool _isTopLeft;

        public bool IsTopLeft
        {
            get
            {
                return _isTopLeft;
            }
            // There is no equality check, here or in the other eight flag setters. Assigning the
            // same value still raises PropertyChanged and, if any flag is on, both alignment
            // events again.
            set
            {
                _isTopLeft = value;

                RaisePropertyChanged("IsTopLeft");
            }
        }

        private bool _isTopCenter;

        public bool IsTopCenter
        {
            get
            {
                return _isTopCenter;
            }
            set
            {
                _isTopCenter = value;

                RaisePropertyChanged("IsTopCenter");
            }
        }

        private bool _isTopRight;

        public bool IsTopRight
        {
            get
            {
                return _isTopRight;
            }
            set
            {
                _isTopRight = value;

                RaisePropertyChanged("IsTopRight");
            }
        }

        private bool _isCenterLeft;

        public bool IsCenterLeft
        {
            get
            {
                return _isCenterLeft;
            }
            set
            {
                _isCenterLeft = value;

                RaisePropertyChanged("IsCenterLeft");
            }
        }

        private bool _isCenterCenter;

        public bool IsCenterCenter
        {
            get
            {
                return _isCenterCenter;
            }
            set
            {
                _isCenterCenter = value;

                RaisePropertyChanged("IsCenterCenter");
            }
        }

        private bool _isCenterRight;

        public bool IsCenterRight
        {
            get
            {
                return _isCenterRight;
            }
            set
            {
                _isCenterRight = value;

                RaisePropertyChanged("IsCenterRight");
            }
        }

        private bool _isBottomLeft;

        public bool IsBottomLeft
        {
            get
            {
                return _isBottomLeft;
            }
            set
            {
                _isBottomLeft = value;

                RaisePropertyChanged("IsBottomLeft");
            }
        }

        private bool _isBottomCenter;

        public bool IsBottomCenter
        {
            get
            {
                return _isBottomCenter;
            }
            set
            {
                _isBottomCenter = value;

                RaisePropertyChanged("IsBottomCenter");
            }
        }

        private bool _isBottomRight;

        public bool IsBottomRight
        {
            get
            {
                return _isBottomRight;
            }
            set
            {
                _isBottomRight = value;

                RaisePropertyChanged("IsBottomRight");
            }
        }

        /// <summary>
        /// Returns the instance so the call can be chained, for example right after construction.
        /// </summary>
        public AlignmentDialogViewModel Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            DefineAligmentButtonState(vertical, horizontal);

            return this;
        }

        private VerticalAlignment _verticalAlignment;

        /// <summary>
        /// This setter and the HorizontalAlignment setter raise no notification, so writing them
        /// never enters OnPropertyChanged and moves no flag. OnPropertyChanged overwrites both from
        /// the flags.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {
                _verticalAlignment = value;
            }
        }

        private HorizontalAlignment _horizontalAlignment;

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                _horizontalAlignment = value;
            }
        }

        /// <summary>
        /// Writes the fields rather than the properties, so clearing raises no PropertyChanged and
        /// neither event fires for the cleared flags.
        /// </summary>
        private void SetAll(bool value)
        {
            _isTopLeft = value;
            _isTopCenter = value;
            _isTopRight = value;

            _isCenterLeft = value;
            _isCenterCenter = value;
            _isCenterRight = value;

            _isBottomLeft = value;
            _isBottomCenter = value;
            _isBottomRight = value;
        }

        private bool IsAtLeastOneAligmentOn()
        {
            if (IsTopLeft || IsTopCenter || IsTopRight || IsCenterLeft || IsCenterCenter || IsCenterRight || IsBottomLeft || IsBottomCenter || IsBottomRight)
            {
                return true;
            }
            return false;
        }

        private void DefineAligmentButtonState(VerticalAlignment va, HorizontalAlignment ha)
        {
            _isDisabled = true;

            // Clearing first leaves at most one flag on after the call. A pair with no matching
            // branch, such as Stretch on either axis, leaves every flag off. Since nothing then
            // raises PropertyChanged, the alignment properties keep their previous values.
            SetAll(false);

            if (va == VerticalAlignment.Top && ha == HorizontalAlignment.Left)
            {
                IsTopLeft = true;
            }
            else if (va == VerticalAlignment.Top && ha == HorizontalAlignment.Center)
            {
                IsTopCenter = true;
            }
            else if (va == VerticalAlignment.Top && ha == HorizontalAlignment.Right)
            {
                IsTopRight = true;
            }
            else if (va == VerticalAlignment.Center && ha == HorizontalAlignment.Left)
            {
                IsCenterLeft = true;
            }
            else if (va == VerticalAlignment.Center && ha == HorizontalAlignment.Center)
            {
                IsCenterCenter = true;
            }
            else if (va == VerticalAlignment.Center && ha == HorizontalAlignment.Right)
            {
                IsCenterRight = true;
            }
            else if (va == VerticalAlignment.Bottom && ha == HorizontalAlignment.Left)
            {
                IsBottomLeft = true;
            }
            else if (va == VerticalAlignment.Bottom && ha == HorizontalAlignment.Center)
            {
                IsBottomCenter = true;
            }
            else if (va == VerticalAlignment.Bottom && ha == HorizontalAlignment.Right)
            {
                IsBottomRight = true;
            }

            _isDisabled = false;
        }

        /// <summary>
        /// Checks the columns in order Left, Center, Right and returns the first hit, so with
        /// several flags on the leftmost wins. For example, IsTopRight and IsBottomLeft both true
        /// give Left here and Top from GetVerticalAlignment: the top-left cell, which neither flag
        /// names. Stretch is returned only when no flag is on.
        /// </summary>
        private HorizontalAlignment GetHorizontalAlignment()
        {
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
            {
                return HorizontalAlignment.Left;
            }

            if (IsTopCenter || IsCenterCenter || IsBottomCenter)
            {
                return HorizontalAlignment.Center;
            }

            if (IsTopRight || IsCenterRight || IsBottomRight)
            {
                return HorizontalAlignment.Right;
            }

            return HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Same first-hit rule by rows: Top before Center before Bottom.
        /// </summary>
        private VerticalAlignment GetVerticalAlignment()
        {
            if (IsTopLeft || IsTopCenter || IsTopRight)
            {
                return VerticalAlignment.Top;
            }

            if (IsCenterLeft || IsCenterCenter || IsCenterRight)
            {
                return VerticalAlignment.Center;
            }

            if (IsBottomLeft || IsBottomCenter || IsBottomRight)
            {
                return VerticalAlignment.Bottom;
            }

            return VerticalAlignment.Stretch;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Matches by substring, so any property whose name contains Is passes; all nine flag
            // names do. Turning a flag off while all others are off stops at the next check,
            // leaving the alignment properties and both events untouched.
            if (args.PropertyName.Contains("Is"))
            {
                if (IsAtLeastOneAligmentOn())
                {
                    OnNotDisabledPropertyChanged();

                    // Updated between the two events, so PreviewAlignmentChanged handlers still
                    // see the old values here and AlignmentChanged handlers see the new ones.
                    VerticalAlignment = GetVerticalAlignment();
                    HorizontalAlignment = GetHorizontalAlignment();

                    OnIsReallyChanged();
                }
            }
        }

        private bool _previewEventInvoked;

        private void OnNotDisabledPropertyChanged()
        {
            // Reentrancy guard. If a preview handler sets a flag, the nested OnPropertyChanged
            // skips this event but still updates the alignment properties and raises
            // AlignmentChanged. The outer call then raises AlignmentChanged again with whatever
            // the flags hold by then.
            if (!_previewEventInvoked)
            {
                _previewEventInvoked = true;

                _previewAlignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(GetVerticalAlignment(), GetHorizontalAlignment()));

                _previewEventInvoked = false;
            }
            else
            {
                return;
            }
        }

        private bool _eventInvoked;
        private void OnIsReallyChanged()
        {
            // Same guard for AlignmentChanged. A flag set from inside its handler updates the
            // properties and can raise the preview event, but does not raise AlignmentChanged
            // recursively.
            if (!_eventInvoked)
            {
                _eventInvoked = true;

                _alignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(GetVerticalAlignment(), GetHorizontalAlignment()));

                _eventInvoked = false;
            }
            else
            {
                return;
            }
        }
    }

    public class ColorDialogViewModel : ViewModelBase<string>
    {
        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged;

        public ColorDialogViewModel(string model) : base(model)
        {
            // Adds an empty handler that cannot be unsubscribed, so from here on the direct
            // invocation in the SelectedColor setter never meets a null delegate.
            SelectedColorChanged += (x, y) => { };
        }

        public override void SetModel(string model)
        {
            // Goes through the property, so loading a different model raises SelectedColorChanged
            // and PropertyChanged just as a user edit would.
            SelectedColor = model;
        }

        public override string GetModel(string model)
        {
            // Ignores its argument and returns the current selection.
            return SelectedColor;
        }

        private string _selectedColor;

        public string SelectedColor
        {
            get
            {
                return _selectedColor;
            }

            set
            {
                // String != compares by value, ordinal and case-sensitive, so changing only the
                // letter case still counts as a change; null to null does not.
                if(_selectedColor != value)
                {
                    _selectedColor = value;

                    SelectedColorChanged(this, new SingleValueEventArgs<string>(value));
                }

                // Sits outside the if, so PropertyChanged is raised even when the value is
                // unchanged, while SelectedColorChanged is not.
                RaisePropertyChanged("SelectedColor");
            }
        }
    }
}

/*
 * Presents a Positions flag value as eleven separate boolean properties so each position can be
 * toggled on its own. SetModel splits a flag value into those booleans, and GetModel ORs the true
 * ones back into one value, so the two are inverse for the eleven known flags. The check-all and
 * uncheck-all commands write every boolean at once. The view model also listens to its own
 * PropertyChanged event, so every change to any position re-evaluates IsAllPositionsSelected.
 */
namespace ZenreVex.PopupHudEditor
{
	using System.Runtime.CompilerServices;
	using System.Windows.Input;
	using global::Common;
	using ZenreVex.Poker;

	public class PositionsDialogViewModel : ViewModelBase<Positions>
	{
		/// <summary>
		/// One backing flag per position; each maps to exactly one Positions member in SetModel and
		/// GetModel.
		/// </summary>
		private bool _isBB;
		private bool _isSB;
		private bool _isBTN;
		private bool _isCO;
		private bool _isMP2;
		private bool _isMP1;
		private bool _isMP;
		private bool _isStraddle;
		private bool _isUTG2;
		private bool _isUTG1;
		private bool _isUTG;
		/// <summary>
		/// Derived state kept in step by Model_OnPropertyChanged; a value set from outside stays
		/// only until the next position change recomputes it.
		/// </summary>
		private bool _isAllPositionsSelected;

		private ICommand _checkAllCommand;
		private ICommand _uncheckAllCommand;

		public PositionsDialogViewModel(Positions model) : base(model)
		{
			CheckAllCommand = new RelayCommand(CheckAllPositions);
			UncheckAllCommand = new RelayCommand(UncheckAllPositions);
			// Subscribing to its own event is what keeps IsAllPositionsSelected current; the
			// handler then runs after every property setter below.
			PropertyChanged += Model_OnPropertyChanged;
			// A null property name passes the handler's guard, so this computes the initial
			// IsAllPositionsSelected from the state present once the base constructor has run.
			Model_OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(null));
		}

		public bool IsBB
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isBB; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isBB = value;
				// Raises the event even when the value is unchanged, so every assignment re-runs
				// Model_OnPropertyChanged.
				RaisePropertyChanged(nameof(IsBB));
			}
		}

		public bool IsSB
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isSB; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isSB = value;
				RaisePropertyChanged(nameof(IsSB));
			}
		}

		public bool IsBTN
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isBTN; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isBTN = value;
				RaisePropertyChanged(nameof(IsBTN));
			}
		}

		public bool IsCO
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isCO; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isCO = value;
				RaisePropertyChanged(nameof(IsCO));
			}
		}

		public bool IsMP2
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isMP2; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isMP2 = value;
				RaisePropertyChanged(nameof(IsMP2));
			}
		}

		public bool IsMP1
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isMP1; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isMP1 = value;
				RaisePropertyChanged(nameof(IsMP1));
			}
		}

		public bool IsMP
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isMP; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isMP = value;
				RaisePropertyChanged(nameof(IsMP));
			}
		}

		public bool IsStraddle
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isStraddle; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isStraddle = value;
				RaisePropertyChanged(nameof(IsStraddle));
			}
		}

		public bool IsUTG2
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isUTG2; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isUTG2 = value;
				RaisePropertyChanged(nameof(IsUTG2));
			}
		}

		public bool IsUTG1
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isUTG1; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isUTG1 = value;
				RaisePropertyChanged(nameof(IsUTG1));
			}
		}

		public bool IsUTG
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isUTG; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isUTG = value;
				RaisePropertyChanged(nameof(IsUTG));
			}
		}

		public bool IsAllPositionsSelected
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isAllPositionsSelected; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isAllPositionsSelected = value;
				RaisePropertyChanged(nameof(IsAllPositionsSelected));
			}
		}

		public ICommand CheckAllCommand
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _checkAllCommand; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set { _checkAllCommand = value; }
		}

		public ICommand UncheckAllCommand
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _uncheckAllCommand; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set { _uncheckAllCommand = value; }
		}

		#region Methods

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		public override void SetModel(Positions model)
		{
			// Each bool is set by masking one flag, so a combined value such as BB | SB sets IsBB
			// and IsSB true and every other position false; bits outside these eleven flags are
			// dropped. Every assignment raises a notification, so IsAllPositionsSelected is
			// re-evaluated eleven times.
			IsBB = (model & Positions.BB) != 0;
			IsBTN = (model & Positions.BTN) != 0;
			IsCO = (model & Positions.CO) != 0;
			IsMP = (model & Positions.MP) != 0;
			IsMP1 = (model & Positions.MP1) != 0;
			IsMP2 = (model & Positions.MP2) != 0;
			IsSB = (model & Positions.SB) != 0;
			IsUTG = (model & Positions.UTG) != 0;
			IsUTG1 = (model & Positions.UTG1) != 0;
			IsUTG2 = (model & Positions.UTG2) != 0;
			IsStraddle = (model & Positions.Straddle) != 0;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		public override Positions GetModel(Positions model)
		{
			// The incoming value is discarded, so the result depends only on the eleven booleans;
			// with only IsBTN and IsCO true it returns BTN | CO, and with none true it returns
			// default(Positions).
			model = default(Positions);
			if (IsBB)
			{
				model |= Positions.BB;
			}

			if (IsBTN)
			{
				model |= Positions.BTN;
			}

			if (IsCO)
			{
				model |= Positions.CO;
			}

			if (IsMP)
			{
				model |= Positions.MP;
			}

			if (IsMP1)
			{
				model |= Positions.MP1;
			}

			if (IsMP2)
			{
				model |= Positions.MP2;
			}

			if (IsUTG)
			{
				model |= Positions.UTG;
			}

			if (IsUTG1)
			{
				model |= Positions.UTG1;
			}

			if (IsUTG2)
			{
				model |= Positions.UTG2;
			}

			if (IsSB)
			{
				model |= Positions.SB;
			}

			if (IsStraddle)
			{
				model |= Positions.Straddle;
			}

			return model;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void CheckAllPositions()
		{
			// IsAllPositionsSelected turns true only after the last assignment here, when the
			// handler first sees all eleven flags set.
			IsBB = true;
			IsSB = true;
			IsBTN = true;
			IsCO = true;
			IsMP = true;
			IsMP1 = true;
			IsMP2 = true;
			IsUTG = true;
			IsUTG1 = true;
			IsUTG2 = true;
			IsStraddle = true;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void UncheckAllPositions()
		{
			// If all positions were selected, the first assignment already makes the handler clear
			// IsAllPositionsSelected.
			IsBB = false;
			IsSB = false;
			IsBTN = false;
			IsCO = false;
			IsMP = false;
			IsMP1 = false;
			IsMP2 = false;
			IsUTG = false;
			IsUTG1 = false;
			IsUTG2 = false;
			IsStraddle = false;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void Model_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Skipping its own property stops recursion: setting IsAllPositionsSelected below
			// raises PropertyChanged, which would call this handler again.
			if (e.PropertyName != nameof(IsAllPositionsSelected))
			{
				// True only when the value returned by GetModel equals the union of all eleven
				// flags exactly; ten of eleven set gives false.
				var isAllPositionsSelected = this.GetModel() == (Positions.Straddle
																 | Positions.UTG
																 | Positions.UTG1
																 | Positions.UTG2
																 | Positions.MP
																 | Positions.MP1
																 | Positions.MP2
																 | Positions.CO
																 | Positions.BTN
																 | Positions.SB
																 | Positions.BB);
				// Assigning only on a real change avoids raising a notification on every position
				// toggle.
				if (isAllPositionsSelected != IsAllPositionsSelected)
				{
					IsAllPositionsSelected = isAllPositionsSelected;
				}
			}
		}

		#endregion
	}
}

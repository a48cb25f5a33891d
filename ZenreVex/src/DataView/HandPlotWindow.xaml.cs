/*
 * Shows the plot of one hand from a list and lets the user step to the previous or next hand, with
 * the window serving as its own binding source. Every move goes through ShowHand, which sets the
 * index, rebuilds the plot data and announces both the new plot and the position text.
 */
using JetBrains.Annotations;
using MaterialDalronexDesign;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for HandPlotWindow.xaml
	/// </summary>
	public partial class HandPlotWindow : MaterialWindow, INotifyPropertyChanged
	{
		private readonly IList<Hand> hands;
		private int index;
		private HandPlotInfo handPlotInfo;

		/// <summary>
		/// Shows the plot of the hand at index; the navigation steps through the others.
		/// </summary>
		public HandPlotWindow(IList<Hand> hands, int index)
		{
			this.hands = hands;
			// The can-execute checks keep the index between 0 and Count - 1, so neither step
			// leaves the list.
			PreviousHandCommand = new RelayCommand(() => ShowHand(this.index - 1), () => this.index > 0);
			NextHandCommand = new RelayCommand(() => ShowHand(this.index + 1), () => this.index < hands.Count - 1);
			ShowHand(index);
			DataContext = this;
			InitializeComponent();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public HandPlotInfo HandPlotInfo
		{
			get => handPlotInfo;
			private set
			{
				handPlotInfo = value;
				OnPropertyChanged();
			}
		}

		public HandPlotOptions Options { get; } = new HandPlotOptions();

		/// <summary>
		/// One-based for display: index 0 of 5 hands reads "1 / 5".
		/// </summary>
		public string Position => $"{index + 1} / {hands.Count}";

		public ICommand PreviousHandCommand { get; }

		public ICommand NextHandCommand { get; }

		private void ShowHand(int handIndex)
		{
			index = handIndex;
			HandPlotInfo = HandPlotInfo.FromHand(hands[handIndex]);
			// Position has no setter, so its change is announced here.
			OnPropertyChanged(nameof(Position));
		}

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}

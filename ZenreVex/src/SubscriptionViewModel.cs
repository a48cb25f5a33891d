/*
 * Turns the licence server's stored answers into flags, day counts and limit labels for a
 * subscription view, and rebuilds them whenever SubscriptionChanged fires. ActivateExecute saves
 * an entered key, puts it on the shared sender's header, requests licence info and publishes
 * SubscriptionChanged. The constructor's subscription then drives the recompute. Progress and
 * errors reach the view through ActivationMessage, which the load-status callbacks also write. The
 * plan, extend and purchase commands open links from the server's answers, and their CanExecute
 * checks read the most recently computed flags.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using JetBrains.Annotations;
using static ClientServerCommon.LicenseProvider;

namespace ZenreVex
{
	/// <summary>
	/// Holds subscription and trial state for the view and activates an entered serial key. Every
	/// setter raises PropertyChanged with a literal name, so renaming a property means updating its
	/// string too.
	/// </summary>
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	public class SubscriptionViewModel : ObservableObject, ILoadStatusObserver
	{
		private int _daysSubscriptionLeft;
		private int _daysTrialLeft;
		private bool _isTrialActive;
		private bool _isTrialExpired;
		private bool _isSubscriptionActive;
		private bool _isSubscriptionExpired;
		private bool _isSubscriptionPurchasedOnce;
		private string _nLMaxLimitString;
		private string _limMaxLimitString;
		private string _tourneyMaxLimitString;
		private bool _isAllLimitsAvailable;
		private bool _isSubscriptionEmpty;
		private ICommand _changePlanCommand;
		private ICommand _addDaysCommand;
		private ICommand _purchaseCommand;
		private string _serialKeyText;
		private string _activationMessage;

		/// <summary>
		/// State is computed before the commands are made and before the subscription, so bindings
		/// see values from the start.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubscriptionViewModel()
		{
			UpdateFromLicense();
			InitializeCommands();
			Workflow.EventAggregator.GetEvent<SubscriptionChanged>().Subscribe(x => UpdateFromLicense());
		}

		/// <summary>
		/// Reads the licence server's answers; a trial that is not active counts as ended.
		/// </summary>
		private void UpdateFromLicense()
		{
			// TrialInfoAnswer and LicenseInfoAnswer come from the statically imported
			// LicenseProvider; when either is null, the matching trial or subscription is null.
			var trial = TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
			// An active trial becomes an end date DaysLeft days ahead, so DaysLeft 3 gives now
			// plus 3 days. An inactive or missing trial gives DateTime.MinValue, which later reads
			// as expired.
			UpdateSubscriptionInfo(LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor), trial != null && trial.IsActive ? DateTime.Now.AddDays(trial.DaysLeft) : DateTime.MinValue);
		}

		public int DaysSubscriptionLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _daysSubscriptionLeft; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_daysSubscriptionLeft = value;
				RaisePropertyChanged("DaysSubscriptionLeft");
			}
		}

		public int DaysTrialLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _daysTrialLeft; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_daysTrialLeft = value;
				RaisePropertyChanged("DaysTrialLeft");
			}
		}

		public bool IsTrialActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isTrialActive; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isTrialActive = value;
				RaisePropertyChanged("IsTrialActive");
			}
		}

		public bool IsTrialExpired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isTrialExpired; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isTrialExpired = value;
				RaisePropertyChanged("IsTrialExpired");
			}
		}

		public bool IsSubscriptionActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isSubscriptionActive; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionActive = value;
				RaisePropertyChanged("IsSubscriptionActive");
			}
		}

		public bool IsSubscriptionExpired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isSubscriptionExpired; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionExpired = value;
				RaisePropertyChanged("IsSubscriptionExpired");
			}
		}

		public bool IsSubscriptionPurchasedOnce
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isSubscriptionPurchasedOnce; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionPurchasedOnce = value;
				RaisePropertyChanged("IsSubscriptionPurchasedOnce");
			}
		}

		public string NLMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _nLMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_nLMaxLimitString = value;
				RaisePropertyChanged("NLMaxLimitString");
			}
		}

		public string LimMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _limMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_limMaxLimitString = value;
				RaisePropertyChanged("LimMaxLimitString");
			}
		}

		public string TourneyMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _tourneyMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tourneyMaxLimitString = value;
				RaisePropertyChanged("TourneyMaxLimitString");
			}
		}

		public bool IsAllLimitsAvailable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isAllLimitsAvailable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isAllLimitsAvailable = value;
				RaisePropertyChanged("IsAllLimitsAvailable");
			}
		}

		public bool IsSubscriptionEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isSubscriptionEmpty; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionEmpty = value;
				RaisePropertyChanged("IsSubscriptionEmpty");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSubscriptionInfo(SubscriptionInfo subscription, DateTime trialDateEnds)
		{
			// A null subscription leaves every subscription flag false.
			IsSubscriptionEmpty = subscription != null && subscription.IsEmpty;
			IsSubscriptionActive = subscription != null && subscription.DateEnds >= DateTime.Now;
			// Expired needs an existing subscription with a past end date; with no subscription,
			// Active and Expired are both false, and so is PurchasedOnce.
			IsSubscriptionExpired = !IsSubscriptionActive && subscription != null && subscription.DateEnds < DateTime.Now;
			IsSubscriptionPurchasedOnce = IsSubscriptionActive || IsSubscriptionExpired;
			// Days are truncated and then incremented, so any part of a day counts. For example,
			// 2.3 days left shows 3 and 0.1 shows 1; a trial of DaysLeft 3 measures just under 3
			// days here and shows 3.
			DaysSubscriptionLeft = IsSubscriptionActive ? (int)(subscription.DateEnds - DateTime.Now).TotalDays + 1 : 0;
			// Trial state depends only on the date, so MinValue marks the trial expired even when
			// no trial info existed.
			IsTrialActive = trialDateEnds >= DateTime.Now;
			IsTrialExpired = !IsTrialActive;
			DaysTrialLeft = IsTrialActive ? (int)(trialDateEnds - DateTime.Now).TotalDays + 1 : 0;

			// Any subscription, active or expired, decides the limits; the trial matters only when
			// no subscription exists.
			if (IsSubscriptionActive || IsSubscriptionExpired)
			{
				// int.MaxValue as the NL limit means every limit is available, so no label strings
				// are built.
				if (subscription.NlCashMaxBb == int.MaxValue)
				{
					IsAllLimitsAvailable = true;
					return;
				}
				NLMaxLimitString = "NL" + subscription.NlCashMaxBb;
				// LimCashMaxBb becomes a stake pair: 200 gives 200*2/200 = 2 and 200*2/100 = 4, so
				// the label reads "Lim 2/4".
				LimMaxLimitString = string.Format("Lim {0}/{1}", Math.Round(subscription.LimCashMaxBb * 2.0 / 200.0, 2), Math.Round(subscription.LimCashMaxBb * 2.0 / 100.0, 2));
				// Cents are shown as dollars, so 1100 gives "11$ tournaments".
				TourneyMaxLimitString = string.Format("{0}$ tournaments", Math.Round(subscription.MaxBuyinInCents / 100.0, 2));
				return;
			}

			if (IsTrialActive)
			{
				IsAllLimitsAvailable = true;
				return;
			}
			// With no subscription and no active trial, fixed labels are shown.
			NLMaxLimitString = "NL25";
			LimMaxLimitString = "Lim 1/2";
			TourneyMaxLimitString = "9$ tournaments";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeCommands()
		{
			ChangePlanCommand = new RelayCommand(new Action(ChangePlanExecute), new Func<bool>(ChangePlanCanExecute));
			AddDaysCommand = new RelayCommand(new Action(AddDaysExecute), new Func<bool>(AddDaysCanExecute));
			PurchaseCommand = new RelayCommand(new Action(PurchaseExecute), new Func<bool>(PurchaseCanExecute));
			// ActivateCommand gets no CanExecute delegate, unlike the other three commands.
			ActivateCommand = new RelayCommand(new Action(ActivateExecute));
		}

		public ICommand ChangePlanCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _changePlanCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _changePlanCommand = value; }
		}

		public ICommand AddDaysCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _addDaysCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _addDaysCommand = value; }
		}

		public ICommand PurchaseCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _purchaseCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _purchaseCommand = value; }
		}

		public ICommand ActivateCommand { get; private set; }

		public string SerialKeyText
		{
			get { return _serialKeyText; }
			set
			{
				_serialKeyText = value;
				RaisePropertyChanged("SerialKeyText");
			}
		}

		public string ActivationMessage
		{
			get { return _activationMessage; }
			// Only activation and the load-status callbacks write this; null clears the message.
			private set
			{
				_activationMessage = value;
				RaisePropertyChanged("ActivationMessage");
			}
		}

		/// <summary>
		/// Stores the entered serial key, asks the licence server for its licence under that key and
		/// publishes SubscriptionChanged with the answer.
		/// </summary>
		private async void ActivateExecute()
		{
			Guid key;
			// Text that does not parse stops here, before anything is stored or sent.
			if (!Guid.TryParse(SerialKeyText, out key))
			{
				ActivationMessage = "This is not a serial key.";
				return;
			}
			try
			{
				// The key is saved and cached before the request, so it stays stored even if the
				// request fails.
				SerialKeyProvider.SetSerialKey(key);
				var sender = Workflow.Get<EncryptedMessageSender>();
				// The shared header captured the key at startup, so the new key must be set on it
				// before asking the server.
				sender.Header.SerialKey = key;
				ActivationMessage = "Asking the licence server...";
				// Passing this instance as the observer routes status, connection-loss and
				// reconnect notices into ActivationMessage while the request is pending.
				LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), this);
				// The decryptor comes from the same sender, so UpdateFromLicense can read the new
				// answer.
				LicenseProvider.Decryptor = sender.Decryptor;
				ActivationMessage = null;
				// Publishing runs the constructor's subscription, which recomputes every flag and
				// label from the new answer.
				Workflow.EventAggregator.GetEvent<SubscriptionChanged>().Publish(null);
			}
			catch (Exception ex)
			{
				// An async void method cannot pass exceptions to a caller, so file, network and
				// parsing failures are logged and shown here.
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
				ActivationMessage = "Activation failed: " + ex.Message;
			}
		}

		void ILoadStatusObserver.OnStatusChanged(string status)
		{
			// A status from the sender during a request replaces whatever message was shown.
			ActivationMessage = status;
		}

		void ILoadStatusObserver.OnConnectionLost()
		{
			ActivationMessage = "The licence server cannot be reached; retrying...";
		}

		void ILoadStatusObserver.OnReconnected()
		{
			ActivationMessage = "Asking the licence server...";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangePlanExecute()
		{
			try
			{
				// Opens the link from the licence answer through explorer.exe; if the answer is
				// null, the resulting exception is caught and logged like a launch failure.
				Process.Start("explorer.exe", LicenseInfoAnswer.ChangeSubscriptionPlanUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddDaysExecute()
		{
			try
			{
				Process.Start("explorer.exe", LicenseInfoAnswer.ExtendSubscriptionUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PurchaseExecute()
		{
			try
			{
				// Uses the trial answer's link, unlike the other two commands.
				Process.Start("explorer.exe", TrialInfoAnswer.PurchaseUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ChangePlanCanExecute()
		{
			// Changing the plan needs an active subscription, adding days needs any subscription,
			// and purchasing needs that none was ever bought.
			return IsSubscriptionActive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddDaysCanExecute()
		{
			return IsSubscriptionActive || IsSubscriptionExpired;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool PurchaseCanExecute()
		{
			return !IsSubscriptionPurchasedOnce;
		}
	}
}

/*
 * Holds the general HUD layout and behaviour settings: the gaps around the HUD area and between
 * stats, hide and lock switches, scaling, and update rules. SetModel copies each value from a
 * ConfigHudGeneral into a bindable property. GetModel writes them back into the given model and
 * returns it. GetModel enforces lower limits only on the two stat-gap values; every other value
 * passes through as entered. Each property setter stores its value and raises PropertyChanged
 * under its own name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace ZenreVex.Config
{
	public class ConfigHudGeneralViewModel : ConfigViewModelBase<ConfigHudGeneral>
	{
		/// <summary>
		/// Set and read only through AvailableMinScaleRatios. SetModel and GetModel do not touch
		/// it.
		/// </summary>
		private List<double> availableMinScaleRatios;
		private double hudAreaGapX;
		private double hudAreaGapY;
		private bool hideHudIfFolded;
		private bool isHudLocked;
		private bool customGapBetweenStats;
		private double gapBetweenStatsX;
		private double gapBetweenStatsY;
		private bool hideHudIfHeroFolded;
		private bool enableHudScaling;
		private bool enableHudBasedOnConvertedHh;
		private bool updateHudOnlyOnHerosAction;
		private double minScaleRatio;
		private bool showLastShowdown;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigHudGeneral model)
		{
			this.HudAreaGapX = model.HudAreaGapX;
			this.HudAreaGapY = model.HudAreaGapY;
			this.HideHudIfFolded = model.HideHudIfFolded;
			this.IsHudLocked = model.IsHudLocked;
			this.GapBetweenStatsX = model.GapBetweenStatsX;
			this.GapBetweenStatsY = model.GapBetweenStatsY;
			// Copied after the two gap values, unlike in GetModel. Each setter only stores and
			// notifies, so the order does not change the result.
			this.CustomGapBetweenStats = model.CustomGapBetweenStats;
			this.HideHudIfHeroFolded = model.HideHudIfHeroFolded;
			this.EnableHudScaling = model.EnableHudScaling;
			this.EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
			this.UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
			// The model's MinHudScaleRatio maps to the differently named MinScaleRatio property.
			this.MinScaleRatio = model.MinHudScaleRatio;
			this.ShowLastShowdown = model.ShowLastShowdown;
		}

		/// <summary>
		/// Writes into the model passed in and returns that same instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigHudGeneral GetModel(ConfigHudGeneral model)
		{
			// The HUD-area gaps are stored unclamped, unlike the stat gaps below.
			model.HudAreaGapX = this.HudAreaGapX;
			model.HudAreaGapY = this.HudAreaGapY;
			model.HideHudIfFolded = this.HideHudIfFolded;
			model.IsHudLocked = this.IsHudLocked;
			model.CustomGapBetweenStats = this.CustomGapBetweenStats;
			// The vertical stat gap is saved as at least 3.0. For example, 0 becomes 3.0 and 5
			// stays 5, even when CustomGapBetweenStats is false. A NaN input stays NaN, because
			// Math.Max returns NaN.
			model.GapBetweenStatsY = Math.Max(this.GapBetweenStatsY, 3.0);
			// The horizontal stat gap is saved as at least 1.0. For example, 0.5 becomes 1.0.
			// SetModel does not clamp, so a smaller stored value is shown as is until the next
			// save.
			model.GapBetweenStatsX = Math.Max(this.GapBetweenStatsX, 1.0);
			model.HideHudIfHeroFolded = this.HideHudIfHeroFolded;
			model.EnableHudScaling = this.EnableHudScaling;
			model.EnableHudBasedOnConvertedHh = this.EnableHudBasedOnConvertedHh;
			model.UpdateHudOnlyOnHerosAction = this.UpdateHudOnlyOnHerosAction;
			model.MinHudScaleRatio = this.MinScaleRatio;
			model.ShowLastShowdown = this.ShowLastShowdown;
			return model;
		}

		/// <summary>
		/// Unlike the other properties, its setter raises no PropertyChanged, so a binding that has
		/// already read the list does not see a replacement.
		/// </summary>
		public List<double> AvailableMinScaleRatios
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.availableMinScaleRatios;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.availableMinScaleRatios = value;
			}
		}

		/// <summary>
		/// This setter, like every other one below, notifies even when the new value equals the old
		/// one.
		/// </summary>
		public double HudAreaGapX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hudAreaGapX;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hudAreaGapX = value;
				base.RaisePropertyChanged("HudAreaGapX");
			}
		}

		public double HudAreaGapY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hudAreaGapY;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hudAreaGapY = value;
				base.RaisePropertyChanged("HudAreaGapY");
			}
		}

		public bool HideHudIfFolded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hideHudIfFolded;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hideHudIfFolded = value;
				base.RaisePropertyChanged("HideHudIfFolded");
			}
		}

		public bool IsHudLocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isHudLocked;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isHudLocked = value;
				base.RaisePropertyChanged("IsHudLocked");
			}
		}

		public bool CustomGapBetweenStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.customGapBetweenStats;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.customGapBetweenStats = value;
				base.RaisePropertyChanged("CustomGapBetweenStats");
			}
		}

		public double GapBetweenStatsX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.gapBetweenStatsX;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.gapBetweenStatsX = value;
				base.RaisePropertyChanged("GapBetweenStatsX");
			}
		}

		public double GapBetweenStatsY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.gapBetweenStatsY;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.gapBetweenStatsY = value;
				base.RaisePropertyChanged("GapBetweenStatsY");
			}
		}

		public bool HideHudIfHeroFolded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hideHudIfHeroFolded;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hideHudIfHeroFolded = value;
				base.RaisePropertyChanged("HideHudIfHeroFolded");
			}
		}

		public bool EnableHudScaling
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.enableHudScaling;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.enableHudScaling = value;
				base.RaisePropertyChanged("EnableHudScaling");
			}
		}

		public bool EnableHudBasedOnConvertedHh
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.enableHudBasedOnConvertedHh;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.enableHudBasedOnConvertedHh = value;
				base.RaisePropertyChanged("EnableHudBasedOnConvertedHh");
			}
		}

		public bool UpdateHudOnlyOnHerosAction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.updateHudOnlyOnHerosAction;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.updateHudOnlyOnHerosAction = value;
				base.RaisePropertyChanged("UpdateHudOnlyOnHerosAction");
			}
		}

		/// <summary>
		/// Not checked against AvailableMinScaleRatios. Any double, including one outside that
		/// list, is stored and saved.
		/// </summary>
		public double MinScaleRatio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.minScaleRatio;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.minScaleRatio = value;
				base.RaisePropertyChanged("MinScaleRatio");
			}
		}

		/// <summary>
		/// Goes unchanged through SetModel and GetModel, with no rule linking it to the other
		/// switches.
		/// </summary>
		public bool ShowLastShowdown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.showLastShowdown;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.showLastShowdown = value;
				base.RaisePropertyChanged("ShowLastShowdown");
			}
		}
	}
}

/*
 * Holds two settings for the notes icon: whether it needs a showdown, and a minimum pot size in
 * big blinds. SetModel and GetModel copy both values straight across, with no validation. Each
 * setter stores its value and raises PropertyChanged.
 */
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
	public class ConfigNotesIconViewModel : ConfigViewModelBase<ConfigNotesIcon>
	{
		private bool toShowOnlyWithShowdown;
		private double minPotSizeToShowInBB;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigNotesIconViewModel(ConfigNotesIcon model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigNotesIcon model)
		{
			this.ToShowOnlyWithShowdown = model.ToShowOnlyWithShowdown;
			this.MinPotSizeToShowInBB = model.MinPotSizeToShowInBB;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigNotesIcon GetModel(ConfigNotesIcon model)
		{
			model.ToShowOnlyWithShowdown = this.ToShowOnlyWithShowdown;
			// No range check, so a negative or zero minimum reaches the model unchanged.
			model.MinPotSizeToShowInBB = this.MinPotSizeToShowInBB;
			return model;
		}

		public bool ToShowOnlyWithShowdown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.toShowOnlyWithShowdown;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.toShowOnlyWithShowdown = value;
				base.RaisePropertyChanged("ToShowOnlyWithShowdown");
			}
		}

		public double MinPotSizeToShowInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.minPotSizeToShowInBB;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.minPotSizeToShowInBB = value;
				base.RaisePropertyChanged("MinPotSizeToShowInBB");
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The filters a HUD profile's display options test hands with, loaded once per profile and
	/// again after the profile is saved.
	/// </summary>
	public class HudProfileProxyProvider
	{
		private readonly Dictionary<int, HudPopupProxy> proxies = new Dictionary<int, HudPopupProxy>();

		public HudProfileProxyProvider()
		{
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(OnProfileSaved);
		}

		private void OnProfileSaved(HudProfile profile)
		{
			lock (proxies)
				proxies.Remove(profile.Id);
		}

		public HudPopupProxy GetProxy(int hudProfileId)
		{
			lock (proxies)
			{
				if (!proxies.TryGetValue(hudProfileId, out var proxy))
				{
					var filterIds = hudProfileId.GetEntity<HudProfile>()?.Popup.GetAllStatPageItems().Where(x => x.DisplayOptions != null)
						.SelectMany(x => x.DisplayOptions.GetDisplayFiltersIds()).Distinct() ?? Enumerable.Empty<int>();
					proxy = new HudPopupProxy { DisplayFiltersProxies = filterIds.Select(x => x.GetEntity<Filter>()).Where(x => x != null).ToList() };
					proxies.Add(hudProfileId, proxy);
				}
				return proxy;
			}
		}
	}

	/// <summary>
	/// A HUD profile's display filters, ready to test hands.
	/// </summary>
	public class HudPopupProxy
	{
		public List<Filter> DisplayFiltersProxies;
	}
}

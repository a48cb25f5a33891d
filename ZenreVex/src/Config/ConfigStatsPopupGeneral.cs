using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	/// <summary>
	/// How stat popups open: the hover delay in the HUD and in popups, and whether a cell's assigned
	/// popup opens on click and hides the cell's default popup.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
	{
		private static ConfigStatsPopupGeneral _instance;

		[ProtoMember(1, IsRequired = true)]
		public int HoverDelayInHudMs = 300;
		[ProtoMember(2, IsRequired = true)]
		public int HoverDelayInPopupMs = 200;
		[ProtoMember(3)]
		public bool OpenAssignedPopupOnMouseClick;
		[ProtoMember(4)]
		public bool HideDefaultPopupIfAssigned;

		public static ConfigStatsPopupGeneral I => _instance ?? (_instance = new ConfigStatsPopupGeneral().Load());

		public static int HoverDelay(bool isHud) => isHud ? I.HoverDelayInHudMs : I.HoverDelayInPopupMs;
	}
}

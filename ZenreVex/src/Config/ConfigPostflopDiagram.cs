using System;
using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	/// <summary>
	/// Postflop diagram settings: the font of its weak hands label; and the text colour of diagrams
	/// shown as text when restricted.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>
	{
		private static ConfigPostflopDiagram _instance;

		public static readonly Brush RestrictedDiagramTextForegound = "#FFD0D0D0".ToBrush();

		[ProtoMember(1, IsRequired = true)]
		public double WeakHandsPercentFontSize = 10;

		public static ConfigPostflopDiagram I => _instance ?? (_instance = new ConfigPostflopDiagram().Load());
	}
}

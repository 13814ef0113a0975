/*
 * Declares two enums for drawing tools: a time-or-price choice for highlighted regions, and five
 * text anchor positions shown through a resource-based converter.
 */
#region Using declarations
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
	internal enum RegionHighlightMode
	{
		Time,
		Price
	}
	[TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
	public enum TextPosition
	{
		BottomLeft,
		BottomRight,
		Center,
		TopLeft,
		TopRight
	}
}

/*
 * Declares a drawing tool that takes all of its behavior from PriceLevel unchanged, and its
 * constructor only chains to the base constructor.
 */
#region Using declarations
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.NinjaScript;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
    public class TrendLevel : PriceLevel
    {
        public TrendLevel() : base()
        {
        }
    }
 }

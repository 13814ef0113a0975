/*
 * Draws a horizontal profile of colored lines, one per price bin, from values a native library
 * computes over the bars sent to it. DataLoaded opens a library handle and passes NumBins, Bar1
 * and Bar2 as parameters 0 to 2. OnBarUpdate sends every bar to the library. When the Transition
 * state arrives after the historical bars, the map is drawn once, and from then on each tick
 * rebuilds it with the same rules. Each line is tagged with its bin number, so a redraw replaces
 * that bin's earlier line instead of adding another.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.Data;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{

	public class DRANOVANMarketMap : Indicator
	{
		/// <summary>
		/// Handle from the library's init call, -1 until DataLoaded. A negative result is logged
		/// and leaves the parameters unset.
		/// </summary>
		private int		ind_id  = -1;
		private int		is_error;
		private	string	version = "2.2D";
		private string	err_str = "";
		/// <summary>
		/// Bottom of the price range, from value index 0, reread before every draw.
		/// </summary>
		private double	lowPrice = 0;
		private bool	dataHasLoaded = false;
		/// <summary>
		/// Becomes true once the historical bars are done, which lets OnBarUpdate redraw the map on
		/// each real-time update.
		/// </summary>
		private bool	hasTransitioned = false;

	    // Interop functions
		[DllImport("JalraRix.dll", SetLastError = true)]
		static extern int DRANOVAN_IndicatorInit(string tpe, string ind, string sym);
		[DllImport("JalraRix.dll", SetLastError = true)]
		static extern int DRANOVAN_IndicatorSetBar(int id, int barno, int edate, int etime, double O, double H, double L, double C, double pV, double nV);
		[DllImport("JalraRix.dll", SetLastError = true)]
		static extern double DRANOVAN_IndicatorValue(int id, int valid);
		[DllImport("JalraRix.dll", SetLastError = true)]
		static extern int DRANOVAN_IndicatorSetParameter(int id, int parm, double val);

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"DRANOVAN Market Map 2.2D";
                Name										= "DRANOVANMarketMap2.2D";
				Calculate									= Calculate.OnEachTick;
				IsOverlay									= true;
				DisplayInDataBox							= false;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive					= true;

				// Set the defaults for the user input variables when loading the indicator
				Bar1							= 50;
				Bar2							= 0;
				NumBins							= 50;
			}
			else if (State == State.DataLoaded)
			{
			    ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "MARKETMAP", Instrument.FullName);
				if (ind_id < 0)
				{
					is_error = 1;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
				}
                else
                {
					DRANOVAN_IndicatorSetParameter(ind_id, 0, NumBins);
					DRANOVAN_IndicatorSetParameter(ind_id, 1, Bar1);
					DRANOVAN_IndicatorSetParameter(ind_id, 2, Bar2);
					is_error = 0;
                }
			}

			// Draws an initial map once the historical bars have all gone to the library.
			if (State == State.Transition)
			{
				// Set before the bar check below, so real-time redraws start even when this
				// initial draw is skipped.
				hasTransitioned = true;
				// With fewer bars than the offsets, the lines would start before the first bar.
				if (CurrentBar < Math.Max(Bar1, Bar2)) return;
				// Value 0 is the low and value 1 the high. For example, 100 to 110 over 50 bins
				// gives a bin height of 0.2, which places bin 3 at 100.6.
				lowPrice = DRANOVAN_IndicatorValue(ind_id, 0);
				double binHeight;
				binHeight = (DRANOVAN_IndicatorValue(ind_id, 1) - lowPrice)/NumBins;

				// The gap between the offsets is the full line length. For example, Bar1 50 and
				// Bar2 0 give 50 bars, so a bin value of 0.4 draws 20 bars, and the floor of 1
				// keeps even a zero bin visible.
				double x = Math.Abs(Bar1 - Bar2);
				for (int i=0; i < NumBins; i++)
                {
					int red, grn, blu;
					// Bin i reads its weight at index 100+i and its category at 500+i. With
					// NumBins up to 200, the weights span indices 100 to 299.
					double val = DRANOVAN_IndicatorValue(ind_id, 100+i);
					int archetype = (int)DRANOVAN_IndicatorValue(ind_id, 500+i);
					double y = lowPrice + binHeight*i;
					int dx = (int)(val*x); if (dx < 1) {dx = 1;}
					switch (archetype)
					{
						// Category 0 shades from blue to red by weight, e.g. 0.5 gives red 127 and
						// blue 127. Categories 1 and 2 are fixed green and cyan, and any other
						// value is blue.
						case 0: red = (int)(val*255); grn = 0; blu = (int)((1-val)*255); break;
						case 1: red = 0; grn = 255; blu = 0; break;
						case 2: red = 0; grn = 255; blu = 255; break;
						default: red = 0; grn = 0; blu = 255; break;
					}
					int endBarsAgo, startBarsAgo;
					// Bar1 is the fixed end. When Bar1 is below Bar2, the line extends back in
					// time from Bar1; otherwise it extends forward from Bar1, e.g. Bar1 50 with dx
					// 20 spans 50 to 30 bars ago.
					if (Bar1 < Bar2) {
						endBarsAgo = Bar1 + dx;
						startBarsAgo =  Bar1;
					} else {
						endBarsAgo = Bar1;
						startBarsAgo =  Bar1 - dx;
					}
					System.Windows.Media.Brush penbrush;
					penbrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)red, (byte)grn, (byte)blu));
					// Freezing makes the brush immutable, which WPF requires before a brush can be
					// used off the thread that created it.
					penbrush.Freeze();
					// Passing false for autoscale keeps the lines from changing the chart's price
					// scale.
					Draw.Line(this, i.ToString(), false, startBarsAgo, y, endBarsAgo, y, penbrush, DashStyleHelper.Solid, 1);
				}
			}
		}

		protected override void OnBarUpdate()
		{
			DateTime _TIME = Time[0];
			int etime = _TIME.Hour*10000 + _TIME.Minute*100 + _TIME.Second;
			int edate = _TIME.Year*10000 + _TIME.Month*100 + _TIME.Day;

            // Runs for each historical bar and then for each real-time tick. Before Transition,
            // only this call happens.
            if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
			}

			// Rebuilds every bin on each tick once the study has reached Transition, using the
			// same layout rules as the initial draw, when there are bars back to both offsets.
			if (hasTransitioned && CurrentBar >= Math.Max(Bar1, Bar2))
			{
				// Rereads the low and high on each pass, so the map follows range changes caused
				// by the bar just sent.
				lowPrice = DRANOVAN_IndicatorValue(ind_id, 0);
				double binHeight;
				binHeight = (DRANOVAN_IndicatorValue(ind_id, 1) - lowPrice) / NumBins;

				double x = Math.Abs(Bar1 - Bar2);
				for (int i = 0; i < NumBins; i++)
				{
					int red, grn, blu;
					double val = DRANOVAN_IndicatorValue(ind_id, 100 + i);
					int archetype = (int)DRANOVAN_IndicatorValue(ind_id, 500 + i);
					double y = lowPrice + binHeight * i;
					int dx = (int)(val * x); if (dx < 1) { dx = 1; }
					switch (archetype)
					{
						case 0: red = (int)(val * 255); grn = 0; blu = (int)((1 - val) * 255); break;
						case 1: red = 0; grn = 255; blu = 0; break;
						case 2: red = 0; grn = 255; blu = 255; break;
						default: red = 0; grn = 0; blu = 255; break;
					}
					int endBarsAgo, startBarsAgo;
					if (Bar1 < Bar2)
					{
						endBarsAgo = Bar1 + dx;
						startBarsAgo = Bar1;
					}
					else
					{
						endBarsAgo = Bar1;
						startBarsAgo = Bar1 - dx;
					}
					System.Windows.Media.Brush penbrush;
					penbrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)red, (byte)grn, (byte)blu));
					penbrush.Freeze();
					Draw.Line(this, i.ToString(), false, startBarsAgo, y, endBarsAgo, y, penbrush, DashStyleHelper.Solid, 1);
				}
			}

		}

		#region Properties
		/// <summary>
		/// Bar offsets counted back from the current bar. Their difference sets the longest
		/// possible line.
		/// </summary>
		[NinjaScriptProperty]
		[Range(0, int.MaxValue)]
		[Display(Name="Bar1", Order=1, GroupName="Parameters")]
		public int Bar1
		{ get; set; }

		[Display(Name="Bar2", Order=2, GroupName="Parameters")]
		[NinjaScriptProperty]
		[Range(0, int.MaxValue)]
		public int Bar2
		{ get; set; }

		/// <summary>
		/// The lower bound of 10 keeps the bin height division from dividing by zero.
		/// </summary>
		[NinjaScriptProperty]
		[Range(10, 200)]
		[Display(Name="NumBins", Order=3, GroupName="Parameters")]
		public int NumBins
		{ get; set; }

		#endregion
	}
}

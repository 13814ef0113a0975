/*
 * Feeds bars to a native library through P/Invoke and plots the price levels it returns.
 * SetDefaults registers six dot plots and the default inputs. DataLoaded opens a library handle
 * for the master instrument name and passes Length, MinSignal123 and MapLength as parameters 0 to
 * 2, plus a timeframe code when scanner levels are on. OnBarUpdate then sends each closed bar and
 * reads Top, Ctr and Bot back by value index. With scanner levels on, it also reads three more
 * levels, but only for the most recent bars. Every library call uses the handle in ind_id, so
 * DataLoaded must run before the first bar update.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class DRANOVANBoxes22B : Indicator
	{
		private	int		length                  = 7;
		private int		mapLength               = 7;
		private int		minSignal_123           = 2;
		private int		scannerLevels           = 0;	// 0 = OFF; 1 = ON
		/// <summary>
		/// Handle from the library's init call. It stays -1 until DataLoaded, and a negative init
		/// result is logged and skips the parameter setup.
		/// </summary>
		private int		ind_id  = -1;
		private int		is_error;
		private	string	version = "2.2D";
		private string	err_str = "";
		/// <summary>
		/// Set at the top of OnStateChange in the DataLoaded state, before the DataLoaded branch
		/// runs, so it is already true when that branch tests it.
		/// </summary>
		private bool	dataHasLoaded = false;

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
			if (State == State.DataLoaded)
			{
				dataHasLoaded = true;
			}

			if (State == State.SetDefaults)
			{
				Description									= @"DRANOVAN Boxes 2.2D";
                Name										= "DRANOVANBoxes2.2D";
				// OnBarClose makes OnBarUpdate run once per finished bar, so each bar index
				// reaches the library once.
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= true;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive					= true;

				// Set the defaults for the user input variables when loading the indicator
				MinSignal123					= 2;		// Minimum Signal Level between 1, 2, or 3 to display box
				Length							= 7;
				MapLength						= 7;
				ScannerLevels					= 0;		// 0 = OFF; 1 = ON

				// The plot order fixes the Values index used by the Top to ScanBot properties, so
				// reordering these calls remaps them.
				AddPlot(new Stroke(Brushes.Red, 2), PlotStyle.Dot, "Top");
				AddPlot(new Stroke(Brushes.Aqua, 2), PlotStyle.Dot, "Ctr");
				AddPlot(new Stroke(Brushes.Lime, 2), PlotStyle.Dot, "Bot");
				AddPlot(new Stroke(Brushes.Pink, 2), PlotStyle.Dot, "ScanTop");
				AddPlot(new Stroke(Brushes.Cyan, 2), PlotStyle.Dot, "ScanCtr");
				AddPlot(new Stroke(Brushes.LightGreen, 2), PlotStyle.Dot, "ScanBot");
			}
			else if (State == State.DataLoaded)
			{						
				// Keyed by the master instrument name, so contracts that share a root also share
				// this key.
				ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "SWINGRSI", Instrument.MasterInstrument.Name);
				if (ind_id < 0)
				{
					is_error = 1;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
					return;
				}
				// Parameter slots 0, 1 and 2 take Length, MinSignal123 and MapLength, with the
				// ints widened to double.
				DRANOVAN_IndicatorSetParameter(ind_id, 0, Length);
				DRANOVAN_IndicatorSetParameter(ind_id, 1, MinSignal123);
				DRANOVAN_IndicatorSetParameter(ind_id, 2, MapLength);

                // Only weekly, daily, 240-minute and 60-minute charts get parameter 3 set to 1 and
                // parameter 4 set to a code from 1 to 4. Any other period leaves both unset.
                if (ScannerLevels == 1 && dataHasLoaded)
                {
                    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Week    && BarsPeriod.Value ==   1) { DRANOVAN_IndicatorSetParameter(ind_id, 3, 1); DRANOVAN_IndicatorSetParameter(ind_id, 4,  1); }
                    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Day     && BarsPeriod.Value ==   1) { DRANOVAN_IndicatorSetParameter(ind_id, 3, 1); DRANOVAN_IndicatorSetParameter(ind_id, 4,  2); }
                    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute  && BarsPeriod.Value == 240) { DRANOVAN_IndicatorSetParameter(ind_id, 3, 1); DRANOVAN_IndicatorSetParameter(ind_id, 4,  3); }
                    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute  && BarsPeriod.Value ==  60) { DRANOVAN_IndicatorSetParameter(ind_id, 3, 1); DRANOVAN_IndicatorSetParameter(ind_id, 4,  4); }
                }
                is_error = 0;
			}
		}

		protected override void OnBarUpdate()
		{
			DateTime _TIME = Time[0];
			// Packs the bar time as HHMMSS digits, e.g. 9:30:05 gives 9*10000 + 30*100 + 5 =
			// 93005. The date below is packed the same way as YYYYMMDD.
			int etime = _TIME.Hour*10000 + _TIME.Minute*100 + _TIME.Second;
			int edate = _TIME.Year*10000 + _TIME.Month*100 + _TIME.Day;

            // Sends the bar with CurrentBar as its number, volume as pV and 0.0 as nV. A negative
            // return is logged, but the values are still read below.
            if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
			}

			// Value indices 2, 1 and 0 give the top, center and bottom levels.
			Top[0] = DRANOVAN_IndicatorValue(ind_id, 2);
			Ctr[0] = DRANOVAN_IndicatorValue(ind_id, 1);
			Bot[0] = DRANOVAN_IndicatorValue(ind_id, 0);

            if (ScannerLevels == 1)
            {
			    // Value 3 is read as a bar count. For example, with Bars.Count 500 and a count of
			    // 20, only bars 480 to 499 pass, and earlier bars keep their scanner plots unset.
			    double nBarsScanner = DRANOVAN_IndicatorValue(ind_id, 3);
			    if (nBarsScanner > 0 && (CurrentBar >= Bars.Count - nBarsScanner))
			    {
				    // Scanner levels come from value indices 6, 5 and 4, in the same descending
				    // order as the main levels' 2, 1, 0.
				    ScanTop[0] = DRANOVAN_IndicatorValue(ind_id, 6);
				    ScanCtr[0] = DRANOVAN_IndicatorValue(ind_id, 5);
				    ScanBot[0] = DRANOVAN_IndicatorValue(ind_id, 4);
			    }
            }
		}

		#region Properties

		/// <summary>
		/// Bounded only below, at 1, here, although the default comment describes levels 1 to 3.
		/// </summary>
		[Range(1,					int.MaxValue), NinjaScriptProperty]
		[Display(Name="MinSignal123", Order=1, GroupName="Parameters")]
		public int MinSignal123
		{ get; set; }

		[Range(1,					int.MaxValue), NinjaScriptProperty]
		[Display(Name="Length", Order=2, GroupName="Parameters")]
		public int Length
		{ get; set; }

		[Range(1,					int.MaxValue), NinjaScriptProperty]
		[Display(Name="MapLength", Order=3, GroupName="Parameters")]
		public int MapLength
		{ get; set; }

        /// <summary>
        /// Only the value 1 turns the scanner paths on. Both 0 and any value above 1 leave them
        /// off.
        /// </summary>
        [Range(0,					int.MaxValue), NinjaScriptProperty]    // 0 = OFF; 1 = ON
		[Display(Name="ScannerLevels", Order=4, GroupName="Parameters")]
		public int ScannerLevels
		{ get; set; }

        /// <summary>
        /// Each series returns the Values slot created by the matching AddPlot call in SetDefaults.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Top { get { return Values[0]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Ctr { get { return Values[1]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Bot { get { return Values[2]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ScanTop { get { return Values[3]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ScanCtr { get { return Values[4]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ScanBot { get { return Values[5]; } }
		#endregion
	}
}

/*
 * Wraps a native indicator library as a NinjaTrader price-panel indicator that recolors bars and
 * can plot a stop-loss line. Once data has loaded, it asks the library for a handle keyed to the
 * instrument's full name and pushes the user parameters to it by slot number. On each closed bar
 * it sends the bar's packed date, time, prices and volume. It then reads output slots back by
 * index and colors the bar from a signal code. When stops are shown, it writes a stop price to the
 * single StopLoss plot.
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
using NinjaTrader.NinjaScript;

#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
    public class DRANOVANVega : Indicator
    {
		private	int 	is_error = 0;
		private string 	version = "2.2D";
		private string 	err_str = "";
		/// <summary>
		/// Handle returned by the native init call. It stays -1 until DataLoaded, and it is
		/// negative if the library refused to create the indicator.
		/// </summary>
		private int 	ind_id = -1;
		private double 	ptsi = 0.0;
		private bool	dataHasLoaded = false;

		/// <summary>
		/// The native entry points use stdcall. Every call after init passes the handle from init,
		/// and a negative result from init or SetBar is treated as failure.
		/// </summary>
		[DllImport("DRANOVANIndicators.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int DRANOVAN_IndicatorInit( string tpe, string ind, string sym);

		[DllImport("DRANOVANIndicators.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int DRANOVAN_IndicatorSetBar(int id, int barno, int edate, int etime,
			double O, double H, double L, double C, double pV, double nV);

		[DllImport("DRANOVANIndicators.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern double DRANOVAN_IndicatorValue(int id, int valid);

		[DllImport("DRANOVANIndicators.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int DRANOVAN_IndicatorSetParameter(int id, int parm, double val);

		#region OnStateChange()
		protected override void OnStateChange()
		{
            if (State == State.SetDefaults)
            {
                Description         = "DRANOVAN Vega 2.2D";
                Name                = "DRANOVANVega2.2D";
                // OnBarClose means the native library receives each bar once, after it closes,
                // rather than on every tick.
                Calculate           = Calculate.OnBarClose;
                IsOverlay           = true;
                DisplayInDataBox    = true;
                DrawOnPricePanel    = true;
                DrawHorizontalGridLines = true;
                DrawVerticalGridLines = true;
                PaintPriceMarkers   = true;
                ScaleJustification  = NinjaTrader.Gui.Chart.ScaleJustification.Right;
                IsSuspendedWhileInactive  = true;
				SignalStrength              = 2;
				BoxesLookBack               = 7;
				ATRLookBack                 = 7;
				BoxesUsed                   = 3;
				ComputationThreshold        = 100;
				ShowLongTrades              = true;
				ShowShortTrades             = true;
				ShowStops                   = false;
				ATRStops                   	= 1.15;
				ATRProfits                  = 0.0;
				ATRLength                   = 27;
				StopOnTouch                 = false;

				// Plot 0 is exposed through StopLoss. StairStep holds each stop level flat until
				// the next written value.
				AddPlot(new Stroke(Brushes.Fuchsia, 2), PlotStyle.StairStep, "StopLoss");
            }
			else if (State == State.DataLoaded)
			{
				// This runs at DataLoaded, where Instrument is available, and keys the native
				// indicator to the instrument's full name.
				ind_id = DRANOVAN_IndicatorInit( "NinjaTrader", "VEGA", Instrument.FullName); 

				// A negative handle logs an error, leaves is_error at 1 and skips all parameter
				// setup.
				if(ind_id < 0) {
					is_error = 1;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
					Log(err_str, LogLevel.Error);

					return;
				}

				// Booleans are passed to the native side as 1 or 0. For example, ShowShortTrades
				// set to false sends 0 to slot 7.
				int iTradeLong = 1;
				int iTradeShort = 1;
				int iStopOnTouch = 0;

				if(ShowLongTrades == false) iTradeLong = 0;
				if(ShowShortTrades == false) iTradeShort = 0;
				if(StopOnTouch == true) iStopOnTouch = 1;

				// Parameter slots are positional: 0 signal strength, 1 boxes look-back, 3 ATR
				// look-back, 4 boxes used, 5 threshold, 6 and 7 the long and short flags, 8
				// ATRStops, 9 ATRProfits, 10 ATR length, 11 stop-on-touch. Changing an index
				// changes what the library receives.
				DRANOVAN_IndicatorSetParameter(ind_id, 0, SignalStrength);
				DRANOVAN_IndicatorSetParameter(ind_id, 1, BoxesLookBack);
				// Slot 2 is always sent the fixed value 1.0 rather than a property.
				DRANOVAN_IndicatorSetParameter(ind_id, 2, 1.0);
				DRANOVAN_IndicatorSetParameter(ind_id, 3, ATRLookBack);
				DRANOVAN_IndicatorSetParameter(ind_id, 4, BoxesUsed);
				DRANOVAN_IndicatorSetParameter(ind_id, 5, ComputationThreshold);
				DRANOVAN_IndicatorSetParameter(ind_id, 6, iTradeLong);
				DRANOVAN_IndicatorSetParameter(ind_id, 7, iTradeShort);
				DRANOVAN_IndicatorSetParameter(ind_id, 8, ATRStops);
				DRANOVAN_IndicatorSetParameter(ind_id, 9, ATRProfits);
				DRANOVAN_IndicatorSetParameter(ind_id, 10, ATRLength);
				DRANOVAN_IndicatorSetParameter(ind_id, 11, iStopOnTouch);

				is_error = 0;
			}		
		}
		#endregion
		
		#region OnBarUpdate()
        /// <summary>
        /// Runs once per closed bar. The bar is handed to the native state before any output slot
        /// is read, so the values read afterwards reflect this bar.
        /// </summary>
        protected override void OnBarUpdate()
        {
			DateTime dt;
			Int32 etime;
			Int32 edate;

			dt = Time[0];
			// Packs the timestamp into decimal digits: 14:07:09 becomes 14*10000 + 7*100 + 9 =
			// 140709. The date is packed the same way as year, month and day digits in one int.
			etime = dt.Hour*10000 + dt.Minute*100 + dt.Second;
			edate = dt.Year*10000 + dt.Month*100 + dt.Day;

			// CurrentBar is sent as the bar number, and the last volume argument is always 0.0. A
			// negative return sets is_error and logs, and the method then carries on.
			if(DRANOVAN_IndicatorSetBar(ind_id,
						CurrentBar,
						edate, etime,
						Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0) {
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
				Log(err_str, LogLevel.Error);
			}

			DRANOVAN_IndicatorValue(ind_id, 4);
			DRANOVAN_IndicatorValue(ind_id, 5);
			DRANOVAN_IndicatorValue(ind_id, 6);
			DRANOVAN_IndicatorValue(ind_id, 7);
			DRANOVAN_IndicatorValue(ind_id, 8);
			DRANOVAN_IndicatorValue(ind_id, 9);
			DRANOVAN_IndicatorValue(ind_id, 10);
			DRANOVAN_IndicatorValue(ind_id, 11);
            
			// Check for signum
			double signum;
			// Slot 12 holds the signal code that picks the bar color below.
			signum = DRANOVAN_IndicatorValue(ind_id, 12);

			DRANOVAN_IndicatorValue(ind_id, 13);

			double was;
			// Slot 14 is consulted only when the signal code is 3, to choose between lime (1.0)
			// and red (2.0).
			was = DRANOVAN_IndicatorValue(ind_id, 14);

			DRANOVAN_IndicatorValue(ind_id, 15);

			bool		dranovan_trade = false;

			// Codes map to colors: 1 orange, 2 gray, 4 lime, 5 red, 6 magenta. Every listed code
			// except 2 marks the bar as a signal bar, and any other value leaves the bar color as
			// is and the flag false.
			if(signum == 1.0) {
				BarBrush = Brushes.Orange;
				dranovan_trade = true;
			} else if(signum == 2.0) {
				BarBrush = Brushes.Gray;
			} else if(signum == 3.0) {
				// If slot 14 is neither 1.0 nor 2.0, the bar keeps its color, yet it still counts
				// as a signal bar.
				if(was == 1.0) {
					BarBrush = Brushes.Lime;
				} else if(was == 2.0) {
					BarBrush = Brushes.Red;
				}
				dranovan_trade = true;
			} else if(signum == 4.0) {
				BarBrush = Brushes.Lime;
				dranovan_trade = true;
			} else if(signum == 5.0) {
				BarBrush = Brushes.Red;
				dranovan_trade = true;
			} else if(signum == 6.0) {
				BarBrush = Brushes.Magenta;
				dranovan_trade = true;
			}

			// A stop is written only when ShowStops is on, slot 7 is positive and the bar is a
			// signal bar. On other bars StopLoss[0] is left unset.
			if(ShowStops != false) {
				double	stopv;
                
				stopv = DRANOVAN_IndicatorValue(ind_id, 7);
				if(stopv > 0.0) {
					if(dranovan_trade == true) {
						double	stop_price;
                        
						stop_price = DRANOVAN_IndicatorValue(ind_id, 7);
						// Stops are never written on the first 31 bars (CurrentBar 0 through 30).
						if(CurrentBar > 30) StopLoss[0] = stop_price;
					}
				}
			}
        }
		#endregion
		
        #region Properties

		/// <summary>
		/// The Range attribute keeps values at 1 or more. NinjaScriptProperty makes the value part
		/// of the indicator's parameters.
		/// </summary>
		[NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name="SignalStrength", Order=1, GroupName="Parameters")]
        public int SignalStrength
        { get; set; }		

        [Range(1, int.MaxValue)]
        [Display(Name="BoxesLookBack", Order=2, GroupName="Parameters")]
        [NinjaScriptProperty]
        public int BoxesLookBack
        { get; set; }		

        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name="ATRLookBack", Order=3, GroupName="Parameters")]
        public int ATRLookBack
        { get; set; }		

        [Range(1, int.MaxValue)]
        [Display(Name="BoxesUsed", Order=4, GroupName="Parameters")]
        [NinjaScriptProperty]
        public int BoxesUsed
        { get; set; }		

        [Range(1, int.MaxValue)]
        [Display(Name="ComputationThreshold", Order=5, GroupName="Parameters")]
        [NinjaScriptProperty]
        public int ComputationThreshold
        { get; set; }		

        [NinjaScriptProperty]
        [Display(Name="ShowLongTrades", Order=6, GroupName="Parameters")]
        public bool ShowLongTrades
        { get; set; }		

        [NinjaScriptProperty]
        [Display(Name="ShowShortTrades", Order=7, GroupName="Parameters")]
        public bool ShowShortTrades
        { get; set; }		

        [NinjaScriptProperty]
        [Display(Name="ShowStops", Order=8, GroupName="Parameters")]
        public bool ShowStops
        { get; set; }		

        /// <summary>
        /// ATRStops and ATRProfits accept any value of 0 or more, and ATRProfits defaults to 0.0.
        /// </summary>
        [Range(0.0, double.MaxValue)]
        [Display(Name="ATRStops", Order=9, GroupName="Parameters")]
        [NinjaScriptProperty]
        public double ATRStops
        { get; set; }		

        [Range(0.0, double.MaxValue)]
        [Display(Name="ATRProfits", Order=10, GroupName="Parameters")]
        [NinjaScriptProperty]
        public double ATRProfits
        { get; set; }		

        [Range(1, int.MaxValue)]
        [NinjaScriptProperty]
        [Display(Name="ATRLength", Order=11, GroupName="Parameters")]
        public int ATRLength
        { get; set; }		

        [NinjaScriptProperty]
        [Display(Name="StopOnTouch", Order=12, GroupName="Parameters")]
        public bool StopOnTouch
        { get; set; }		

        /// <summary>
        /// Hidden from the property grid and from XML serialization. It is a view onto plot 0, so
        /// other scripts can read the stop level bar by bar.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> StopLoss
        {
            get { return Values[0]; }
        }
        #endregion
    }
}

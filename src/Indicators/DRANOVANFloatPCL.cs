/*
 * Feeds every tick's bar to a native library through P/Invoke and plots up to ten levels it
 * returns, grouped as R, S and C lines. SetDefaults registers ten line plots, sets defaults for
 * Length and MinSignal123, and turns every plot switch on. DataLoaded opens a library handle for
 * the full instrument name and passes Length and MinSignal123 as parameters 0 and 1. OnBarUpdate
 * sends the current bar and copies each enabled level into its plot. All of these calls go through
 * the handle in ind_id, so DataLoaded must run first.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class DRANOVANFloatPCL : Indicator
	{
		/// <summary>
		/// Handle from the library's init call. It stays -1 until DataLoaded, and a negative init
		/// result is logged and skips the parameter setup.
		/// </summary>
		private int		ind_id  = -1;
		private int		is_error;
		private	string	version = "2.2D";
		private string	err_str = "";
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
			if (State == State.SetDefaults)
			{
				Description									= @"DRANOVAN Float PCL 2.2D";
                Name										= "DRANOVANFloatPCL2.2D";
				// OnEachTick resends the same CurrentBar with updated prices and volume on each
				// real-time tick, so the library sees a forming bar many times.
				Calculate									= Calculate.OnEachTick;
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
				MinSignal123					= 1;		// Minimum Signal Level between 1, 2, or 3 to display box
				Length							= 8;
				PlotR1							= true;
				PlotR2							= true;
				PlotR3							= true;
				PlotS1							= true;
				PlotS2							= true;
				PlotS3							= true;
				PlotC1							= true;
				PlotC2							= true;
				PlotC3							= true;
				PlotC4							= true;

				// The plot order fixes the Values index behind the R1 to C4 properties. R and S
				// lines reuse red, blue and green by level number, and all C lines are aqua.
				AddPlot(Brushes.Red, "R1");
				AddPlot(Brushes.Blue, "R2");
				AddPlot(Brushes.Green, "R3");
				AddPlot(Brushes.Red, "S1");
				AddPlot(Brushes.Blue, "S2");
				AddPlot(Brushes.Green, "S3");
				AddPlot(Brushes.Aqua, "C1");
				AddPlot(Brushes.Aqua, "C2");
				AddPlot(Brushes.Aqua, "C3");
				AddPlot(Brushes.Aqua, "C4");
			}
			else if (State == State.DataLoaded)
			{						
			    // Keyed by the full instrument name, which for futures includes the contract
			    // expiry.
			    ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "FLOATPCL", Instrument.FullName);
				if (ind_id < 0)
				{
					is_error = 1;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
					return;
				}

				// Parameter slots 0 and 1 take Length and MinSignal123.
				DRANOVAN_IndicatorSetParameter(ind_id, 0, Length);
				DRANOVAN_IndicatorSetParameter(ind_id, 1, MinSignal123);
				is_error = 0;
			}
		}

		protected override void OnBarUpdate()
		{
			DateTime _TIME = Time[0];
			// Packs the bar time as HHMMSS digits, e.g. 16:15:00 gives 161500, and packs the date
			// below as YYYYMMDD.
			int etime = _TIME.Hour*10000 + _TIME.Minute*100 + _TIME.Second;
			int edate = _TIME.Year*10000 + _TIME.Month*100 + _TIME.Day;

            // A negative return is logged, but it does not stop the levels below from being read.
            if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@indicator-vendor.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, LogLevel.Error);
			}

			// R1 to R3 read value indices 7, 8 and 9. A switch that is off leaves that plot unset
			// for the bar, so nothing is drawn there.
			if (PlotR1) { R1[0] = DRANOVAN_IndicatorValue(ind_id, 7);}
			if (PlotR2) { R2[0] = DRANOVAN_IndicatorValue(ind_id, 8);}
			if (PlotR3) { R3[0] = DRANOVAN_IndicatorValue(ind_id, 9);}
			// S1 to S3 read indices in reverse order, 2, 1, 0, so S1 takes the highest of the
			// three.
			if (PlotS1) { S1[0] = DRANOVAN_IndicatorValue(ind_id, 2);}
			if (PlotS2) { S2[0] = DRANOVAN_IndicatorValue(ind_id, 1);}
			if (PlotS3) { S3[0] = DRANOVAN_IndicatorValue(ind_id, 0);}
			// C1 to C4 read indices 3 to 6 in order, and together the ten plots use each of
			// indices 0 to 9 once.
			if (PlotC1) { C1[0] = DRANOVAN_IndicatorValue(ind_id, 3);}
			if (PlotC2) { C2[0] = DRANOVAN_IndicatorValue(ind_id, 4);}
			if (PlotC3) { C3[0] = DRANOVAN_IndicatorValue(ind_id, 5);}
			if (PlotC4) { C4[0] = DRANOVAN_IndicatorValue(ind_id, 6);}
		}

		#region Properties
		/// <summary>
		/// Limited to 1 through 3, the value passed to the library as parameter 1.
		/// </summary>
		[Range(1, 3), NinjaScriptProperty]
		[Display(Name="MinSignal123", Order=1, GroupName="Parameters")]
		public int MinSignal123
		{ get; set; }

		[Range(1,					int.MaxValue), NinjaScriptProperty]
		[Display(Name="Length", Order=2, GroupName="Parameters")]
		public int Length
		{ get; set; }

		/// <summary>
		/// Each Plot switch only decides whether OnBarUpdate writes its series; the plot stays
		/// registered either way.
		/// </summary>
		[Display(Name="PlotR1", Order=3, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotR1
		{ get; set; }

		[Display(Name="PlotR2", Order=4, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotR2
		{ get; set; }

		[Display(Name="PlotR3", Order=5, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotR3
		{ get; set; }

		[Display(Name="PlotS1", Order=6, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotS1
		{ get; set; }

		[Display(Name="PlotS2", Order=7, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotS2
		{ get; set; }

		[Display(Name="PlotS3", Order=8, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotS3
		{ get; set; }

		[Display(Name="PlotC1", Order=9, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotC1
		{ get; set; }

		[Display(Name="PlotC2", Order=10, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotC2
		{ get; set; }

		[Display(Name="PlotC3", Order=11, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotC3
		{ get; set; }

		[Display(Name="PlotC4", Order=12, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool PlotC4
		{ get; set; }

        /// <summary>
        /// Slots 0 to 9 follow the AddPlot order, which differs from the library index each reads.
        /// For example, R1 is slot 0 but reads index 7.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> R1 { get { return Values[0]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> R2 { get { return Values[1]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> R3 { get { return Values[2]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> S1 { get { return Values[3]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> S2 { get { return Values[4]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> S3 { get { return Values[5]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> C1 { get { return Values[6]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> C2 { get { return Values[7]; } }

        [XmlIgnore]
        [Browsable(false)]
        public Series<double> C3 { get { return Values[8]; } }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> C4 { get { return Values[9]; } }
		#endregion
	}
}

/*
 * Sends every bar of the chart's series to a native library and paints the values it returns as
 * colored plots in a separate panel. Once data has loaded, OnStateChange gets an instance id from
 * the library for the COMBO calculation on this instrument and pushes the parameters to it. A
 * negative id is logged and no parameters are sent. OnBarUpdate packs the bar time into integers,
 * sends the bar's prices and volume, and reads four values back into the plots. The ptsi and tsi
 * fields carry the previous bar's last main value across calls, so each tick can compare against
 * it.
 */
#region Using declarations
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
   public class DRANOVANNavigator : Indicator
   {
      /// <summary>
      /// Each instance gets its own id from DRANOVAN_IndicatorInit; every later native call passes that
      /// id.
      /// </summary>
      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorInit(string tpe, string ind, string sym);

      /// <summary>
      /// Sends one bar, identified by its index, to the instance. OnBarUpdate treats a negative
      /// return as failure and logs it, then still reads values afterwards.
      /// </summary>
      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorSetBar(int id, int barno, int edate, int etime, double O, double H, double L, double C, double pV, double nV);

      /// <summary>
      /// Returns the value with index valid for the instance. OnBarUpdate reads indices 0 to 3
      /// right after sending the bar, so they reflect the current tick.
      /// </summary>
      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static double DRANOVAN_IndicatorValue(int id, int valid);

      /// <summary>
      /// Parameter numbers are positional. OnStateChange sends the property values as doubles under
      /// numbers 0 to 7.
      /// </summary>
      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorSetParameter(int id, int parm, double val);

		/// <summary>
		/// Holds 0 after a successful setup, 0xFF when Init returns a negative id, and 1 after any
		/// SetBar call that returns a negative value.
		/// </summary>
		private int			is_error = 0;
		/// <summary>
		/// Main value of the previous bar, copied from tsi on the first tick of each bar. It starts
		/// at 0.0, so on the first bar the color choice compares against zero.
		/// </summary>
		private double		ptsi = 0.0;
		/// <summary>
		/// The main value at the latest tick of the bar being formed. It becomes ptsi on the next
		/// bar's first tick.
		/// </summary>
		private double		tsi = 0.0;

      /// <summary>
      /// Stays -1 until DataLoaded. If Init fails it keeps the negative id, and OnBarUpdate still
      /// passes it to every native call.
      /// </summary>
      private int          ind_id = -1;

		private bool dataHasLoaded = false;

      private String        version  = "2.2D";
      private String        err_str = "";

      protected override void OnStateChange()
      {
         if (State == State.SetDefaults)
         {
				Description						= "DRANOVAN Navigator 2.2D";
            Name								= "DRANOVANNavigator2.2D";
            // With OnPriceChange, OnBarUpdate runs again for each price change of the forming bar.
            // That is why the plots are reset on each call and ptsi is latched only on a bar's
            // first tick.
            Calculate						= Calculate.OnPriceChange;
            IsOverlay						= false;
            DisplayInDataBox				= true;
            DrawOnPricePanel				= false;
            DrawHorizontalGridLines		= true;
            DrawVerticalGridLines			= true;
            PaintPriceMarkers				= true;
            ScaleJustification				= NinjaTrader.Gui.Chart.ScaleJustification.Right;
            IsSuspendedWhileInactive		= true;

				Raw = 25;
				Smoothed = 13;
				MABars = 5;
				SLength = 10;
				SDevs = 2;
				SATRs = 1.5;
				PLen = 30;

				// The order of the AddPlot calls sets the Values index that each series property
				// below returns, from Sideways at 0 to Magenta at 9, so the two lists must change
				// together.
				AddPlot(new Stroke(Brushes.Yellow, 2), PlotStyle.Bar , "Sideways");
				AddPlot(new Stroke(Brushes.Aqua, 2), PlotStyle.Bar , "NotSideways");
				AddPlot(new Stroke(Brushes.Green,2), PlotStyle.Bar , "AboveMA");
				AddPlot(new Stroke(Brushes.Red, 2), PlotStyle.Bar , "BelowMA");
				AddPlot(new Stroke(Brushes.Blue, 2), "MA");
				AddPlot(new Stroke(Brushes.LightGreen, 2), PlotStyle.Line , "PosAbove");
				AddPlot(new Stroke(Brushes.DarkGreen, 2), PlotStyle.Line , "NegAbove");
				AddPlot(new Stroke(Brushes.DarkRed, 2), PlotStyle.Line , "PosBelow");
				AddPlot(new Stroke(Brushes.Red, 2), PlotStyle.Line , "NegBelow");
				AddPlot(new Stroke(Brushes.Fuchsia, 2), PlotStyle.Line , "Magenta");
			}
         else if (State == State.DataLoaded)
         {
				//////////////////////////
				// Ninja Trader
				ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "COMBO", this.Instrument.FullName);
				//////////////////////////
				if (ind_id < 0)
				{
					is_error = 0xFF;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
					return;
				}
				// Integer properties are widened to double for the call. Parameter 2 always gets
				// the constant 1 rather than a property.
				DRANOVAN_IndicatorSetParameter(ind_id, 0, Raw);
				DRANOVAN_IndicatorSetParameter(ind_id, 1, Smoothed);
				DRANOVAN_IndicatorSetParameter(ind_id, 2, 1);
				DRANOVAN_IndicatorSetParameter(ind_id, 3, MABars);
				DRANOVAN_IndicatorSetParameter(ind_id, 4, SLength);
				DRANOVAN_IndicatorSetParameter(ind_id, 5, SDevs);
				DRANOVAN_IndicatorSetParameter(ind_id, 6, SATRs);
				DRANOVAN_IndicatorSetParameter(ind_id, 7, PLen);
				is_error = 0;
			}
		}

      protected override void OnBarUpdate()
      {
			DateTime	t = Time[0];
			// Packs the date as one integer: year times 10000, plus month times 100, plus day. The
			// time line uses the same scheme, so 14:05:09 becomes 1405 and then 140509.
			int edate = 100 * t.Year + t.Month;  edate = 100 * edate + t.Day;
			int etime = 100 * t.Hour + t.Minute;  etime = 100 * etime + t.Second;
			// CurrentBar is passed as the bar number, and 0.0 fills the last volume argument.
			if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
			}

			double	val,ma,side;

			// val drives the color branches below. ma is plotted as MA and compared with val. side
			// picks Sideways or NotSideways.
			val = DRANOVAN_IndicatorValue(ind_id, 0);
			ma  = DRANOVAN_IndicatorValue(ind_id, 1);
			side = DRANOVAN_IndicatorValue(ind_id, 2);

			if (IsFirstTickOfBar)
				ptsi = tsi;
			// A forming bar comes again on each price change, so the plots set by an earlier tick
			// are unset before this tick sets its own.
			Magenta.Reset(); PosAbove.Reset(); NegAbove.Reset(); PosBelow.Reset(); NegBelow.Reset();
			AboveMA.Reset(); BelowMA.Reset(); Sideways.Reset(); NotSideways.Reset();

			// The branches are checked in order, so a nonzero value 3 wins outright. Otherwise,
			// with ptsi at 2, val 3 gives PosAbove and val 1 gives NegAbove; with ptsi at -2, val
			// -1 gives PosBelow. A val equal to ptsi, or exactly 0, fails every test and lands in
			// NegBelow.
			if (DRANOVAN_IndicatorValue(ind_id, 3) != 0)
				Magenta[0] = val;
			else if (val > ptsi && val > 0)
				PosAbove[0] = val;
			else if (val < ptsi && val > 0)
				NegAbove[0] = val;
			else if (val > ptsi && val < 0)
				PosBelow[0] = val;
			else
				NegBelow[0] = val;

			MA[0] = ma;
			// A val equal to ma counts as above, so exactly one of AboveMA and BelowMA is set on
			// each tick.
			if (val >= ma)
				AboveMA[0] = val;
			else
				BelowMA[0] = val;
			// Both state plots are drawn at height 0. Only which one is set, and so its color,
			// carries the state.
			if (side != 0)
				Sideways[0] = 0;
			else
				NotSideways[0] = 0;

			// Every tick of the bar overwrites this, so the next bar compares against this bar's
			// last value.
			tsi = val;
		}

		/// <summary>
		/// Each parameter reaches the library only once, in DataLoaded. Range rejects values below
		/// 1.
		/// </summary>
		[Display(	Name="Raw", Order=1, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int Raw { get; set; }

		[Display(	Name="Smoothed", Order=2, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int Smoothed { get; set; }

		[Display(	Name="MABars", Order=3, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int MABars { get; set; }

		[Display(	Name="SLength", Order=4, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int SLength { get; set; }

		[Display(	Name="SDevs", Order=5, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int SDevs { get; set; }

		/// <summary>
		/// SATRs is the only fractional parameter, and its lower bound is 1.0.
		/// </summary>
		[Display(	Name="SATRs", Order=6, GroupName="Parameters")]
		[Range(1.0,double.MaxValue), NinjaScriptPropertyAttribute]
		public double SATRs { get; set; }

		[Display(	Name="PLen", Order=7, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int PLen { get; set; }


		/// <summary>
		/// Each series property returns the Values slot fixed by the AddPlot order in SetDefaults.
		/// None of them is shown in the property grid or serialized.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> Sideways { get { return Values[0]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> NotSideways { get { return Values[1]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> AboveMA { get { return Values[2]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> BelowMA { get { return Values[3]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> MA { get { return Values[4]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> PosAbove { get { return Values[5]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> NegAbove { get { return Values[6]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> PosBelow { get { return Values[7]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> NegBelow { get { return Values[8]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> Magenta { get { return Values[9]; } }
   }
}

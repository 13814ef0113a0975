/*
 * Feeds each bar to a native library under the RATIO calculation and plots two of the values it
 * returns in a separate panel, along with a constant zero line. On DataLoaded it gets an instance
 * id and sends the three parameters. A negative id is logged and the parameters are skipped.
 * OnBarUpdate runs on every price change: it sends the bar, then reads values 0 and 1 back into
 * the Ratio and MA plots.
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
   public class DRANOVANRatio : Indicator
   {
      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorInit(string tpe, string ind, string sym);

      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorSetBar(int id, int barno, int edate, int etime, double O, double H, double L, double C, double pV, double nV);

      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static double DRANOVAN_IndicatorValue(int id, int valid);

      [DllImport("DRANOVANIndicators.dll", CallingConvention=CallingConvention.StdCall)]
      extern static int DRANOVAN_IndicatorSetParameter(int id, int parm, double val);

		/// <summary>
		/// Set to 0xFF when Init fails, to 1 when SetBar returns a negative value, and to 0 after
		/// setup succeeds.
		/// </summary>
		private int			is_error = 0;

      /// <summary>
      /// Stays negative if Init fails, and OnBarUpdate passes it to the library regardless.
      /// </summary>
      private int          ind_id = -1;

		private bool dataHasLoaded = false;

      private String        version  = "2.2D";
      private String        err_str = "";

      protected override void OnStateChange()
      {
         if (State == State.SetDefaults)
         {
				Description						= "DRANOVAN Ratio 2.2D";
            Name								= "DRANOVANRatio2.2D";
            Calculate						= Calculate.OnPriceChange;
            IsOverlay						= false;
            DisplayInDataBox				= true;
            DrawOnPricePanel				= false;
            DrawHorizontalGridLines		= true;
            DrawVerticalGridLines			= true;
            PaintPriceMarkers				= true;
            ScaleJustification				= NinjaTrader.Gui.Chart.ScaleJustification.Right;
            IsSuspendedWhileInactive		= true;

				AvgBars = 3;
				MABars = 3;
				RangeBars = 10;

				// The AddPlot order fixes the Values indexes read by the Ratio, MA and Zero
				// properties below: 0, 1 and 2.
				AddPlot(Brushes.Red, "Ratio");
				AddPlot(Brushes.Blue, "MA");
				AddPlot(Brushes.Yellow, "Zero");
			}
         else if (State == State.DataLoaded)
         {
				//////////////////////////
				// Ninja Trader
				ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "RATIO", this.Instrument.FullName);
				//////////////////////////
				if (ind_id < 0)
				{
					is_error = 0xFF;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
					return;
				}
				// Parameter numbers follow the library's order, not the display Order. RangeBars
				// goes as 0 although it is listed third.
				DRANOVAN_IndicatorSetParameter(ind_id, 0, RangeBars);
				DRANOVAN_IndicatorSetParameter(ind_id, 1, AvgBars);
				DRANOVAN_IndicatorSetParameter(ind_id, 2, MABars);
				is_error = 0;
			}
		}

      protected override void OnBarUpdate()
      {
			DateTime	t = Time[0];
			// Packs the date and time as YYYYMMDD and HHMMSS integers. For example, 09:30:00 gives
			// 930 and then 93000, since the hour carries no leading zero.
			int edate = 100 * t.Year + t.Month;  edate = 100 * edate + t.Day;
			int etime = 100 * t.Hour + t.Minute;  etime = 100 * etime + t.Second;
			// A negative return is logged on every failing call. The plots below are still written
			// from whatever the library returns.
			if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
			}

			Ratio[0] = DRANOVAN_IndicatorValue(ind_id, 0);
			MA[0] = DRANOVAN_IndicatorValue(ind_id, 1);
			// Written on every call, so the zero line has a value on every bar.
			Zero[0] = 0.0;
		}

		/// <summary>
		/// Range rejects zero and negative lengths before they reach the library.
		/// </summary>
		[Display(	Name="AvgBars", Order=1, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int AvgBars { get; set; }

		[Display(	Name="MABars", Order=2, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int MABars { get; set; }

		[Display(	Name="RangeBars", Order=3, GroupName="Parameters")]
		[Range(1,int.MaxValue), NinjaScriptPropertyAttribute]
		public int RangeBars { get; set; }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> Ratio { get { return Values[0]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> MA { get { return Values[1]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> Zero { get { return Values[2]; } }
   }
}

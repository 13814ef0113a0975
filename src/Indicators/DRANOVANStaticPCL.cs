/*
 * Overlays up to ten price levels on the price panel, each taken from a native library that
 * receives every bar of the chart's series. On DataLoaded it asks the library for an instance id
 * for the STATICPCL calculation on this instrument. Nothing is sent after that, so the ten PlotXX
 * switches are the only settings. On each price change, OnBarUpdate sends the current bar and
 * copies values 0 to 9 into the enabled plots. A switch that is off leaves its plot unset on every
 * bar.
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
   public class DRANOVANStaticPCL : Indicator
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
      /// Stays negative if Init fails, and OnBarUpdate still passes it to every native call.
      /// </summary>
      private int          ind_id = -1;

		private bool dataHasLoaded = false;

      private String        version  = "2.2D";
      private String        err_str = "";

      protected override void OnStateChange()
      {
         if (State == State.SetDefaults)
         {
				Description						= "DRANOVAN Static PCL 2.2D";
            Name								= "DRANOVANStaticPCL2.2D";
            Calculate						= Calculate.OnPriceChange;
            // IsOverlay draws the levels over the price bars, on their scale, rather than in a
            // separate panel.
            IsOverlay						= true;
            DisplayInDataBox				= true;
            DrawOnPricePanel				= true;
            DrawHorizontalGridLines		= true;
            DrawVerticalGridLines			= true;
            PaintPriceMarkers				= true;
            ScaleJustification				= NinjaTrader.Gui.Chart.ScaleJustification.Right;
            IsSuspendedWhileInactive		= true;

				// All ten levels are enabled by default. Each switch is read again on every
				// OnBarUpdate call.
				PlotR1 = true;
				PlotR2 = true;
				PlotR3 = true;
				PlotS1 = true;
				PlotS2 = true;
				PlotS3 = true;
				PlotC1 = true;
				PlotC2 = true;
				PlotC3 = true;
				PlotC4 = true;

				// The plot order fixes the Values indexes: R1 to R3 at 0 to 2, S1 to S3 at 3 to 5,
				// and C1 to C4 at 6 to 9. R and S plots of the same rank share a color: red for 1,
				// blue for 2 and green for 3. All the C plots are aqua.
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
				//////////////////////////
				// Ninja Trader
				ind_id = DRANOVAN_IndicatorInit("NinjaTrader", "STATICPCL", this.Instrument.FullName);
				//////////////////////////
				if (ind_id < 0)
				{
					is_error = 0xFF;
					err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
					NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
					return;
				}
				// No parameters are sent, so the id is the only state that setup leaves for
				// OnBarUpdate.
				is_error = 0;
			}
		}

      protected override void OnBarUpdate()
      {
			DateTime	t = Time[0];
			// Packs the date and time as YYYYMMDD and HHMMSS integers. For example, 23:59:59
			// becomes 2359 and then 235959.
			int edate = 100 * t.Year + t.Month;  edate = 100 * edate + t.Day;
			int etime = 100 * t.Hour + t.Minute;  etime = 100 * etime + t.Second;
			// A negative return is logged, but the level values below are still read and plotted.
			if (DRANOVAN_IndicatorSetBar(ind_id, CurrentBar, edate, etime, Open[0], High[0], Low[0], Close[0], Volume[0], 0.0) < 0)
			{
				is_error = 1;
				err_str = "INDICATOR NOT ENTITLED. For help, please email helpdesk@support.example";
				NinjaTrader.NinjaScript.NinjaScript.Log(err_str, NinjaTrader.Cbi.LogLevel.Error);
			}

			// The library value indices do not follow the plot order. R1 to R3 read 7 to 9, S1 to
			// S3 read 2, 1 and 0 in reverse, and C1 to C4 read 3 to 6. So value 0 feeds S3 and
			// value 2 feeds S1.
			if (PlotR1) R1[0] = DRANOVAN_IndicatorValue(ind_id, 7);
			if (PlotR2) R2[0] = DRANOVAN_IndicatorValue(ind_id, 8);
			if (PlotR3) R3[0] = DRANOVAN_IndicatorValue(ind_id, 9);
			if (PlotS1) S1[0] = DRANOVAN_IndicatorValue(ind_id, 2);
			if (PlotS2) S2[0] = DRANOVAN_IndicatorValue(ind_id, 1);
			if (PlotS3) S3[0] = DRANOVAN_IndicatorValue(ind_id, 0);
			if (PlotC1) C1[0] = DRANOVAN_IndicatorValue(ind_id, 3);
			if (PlotC2) C2[0] = DRANOVAN_IndicatorValue(ind_id, 4);
			if (PlotC3) C3[0] = DRANOVAN_IndicatorValue(ind_id, 5);
			if (PlotC4) C4[0] = DRANOVAN_IndicatorValue(ind_id, 6);
		}

		/// <summary>
		/// Each switch only decides whether its plot is written on each call. Turning one off
		/// leaves that series without values for the bars processed afterwards.
		/// </summary>
		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotR1", Order=1, GroupName="Parameters")]
		public bool PlotR1 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotR2", Order=2, GroupName="Parameters")]
		public bool PlotR2 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotR3", Order=3, GroupName="Parameters")]
		public bool PlotR3 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotS1", Order=4, GroupName="Parameters")]
		public bool PlotS1 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotS2", Order=5, GroupName="Parameters")]
		public bool PlotS2 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotS3", Order=6, GroupName="Parameters")]
		public bool PlotS3 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotC1", Order=7, GroupName="Parameters")]
		public bool PlotC1 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotC2", Order=8, GroupName="Parameters")]
		public bool PlotC2 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotC3", Order=9, GroupName="Parameters")]
		public bool PlotC3 { get; set; }

		[NinjaScriptPropertyAttribute]
		[Display(	Name="PlotC4", Order=10, GroupName="Parameters")]
		public bool PlotC4 { get; set; }

		/// <summary>
		/// Each series property returns the Values slot fixed by the AddPlot order in SetDefaults.
		/// None of them is shown in the property grid or serialized.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> R1 { get { return Values[0]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> R2 { get { return Values[1]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> R3 { get { return Values[2]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> S1 { get { return Values[3]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> S2 { get { return Values[4]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> S3 { get { return Values[5]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> C1 { get { return Values[6]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> C2 { get { return Values[7]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> C3 { get { return Values[8]; } }

		[Browsable(false)]
		[XmlIgnore]
		public NinjaTrader.NinjaScript.Series<double> C4 { get { return Values[9]; } }
   }
}

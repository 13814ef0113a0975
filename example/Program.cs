// Does the platform's part for the studies of src/: creates each one, moves it through its
// states, hands it the bars of bars.csv one by one and prints what it plotted, coloured and drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators;

namespace Example
{
	public static class Program
	{
		private static readonly Type[] indicatorTypes =
		{
			typeof(DRANOVANBoxes22B),
			typeof(DRANOVANFloatPCL),
			typeof(DRANOVANMarketMap),
			typeof(DRANOVANNavigator),
			typeof(DRANOVANRatio),
			typeof(DRANOVANStaticPCL),
			typeof(DRANOVANVega)
		};

		public static void Main()
		{
			// Each line after the header: date, time, open, high, low, close, volume.
			List<string[]> bars = File.ReadLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bars.csv"))
				.Skip(1)
				.Where(line => line.Trim().Length > 0)
				.Select(line => line.Split(','))
				.ToList();

			foreach (Type type in indicatorTypes)
				Run((Indicator)Activator.CreateInstance(type), bars);

			// The platform creates a drawing tool when a user picks it.
			DrawingToolType(new TrendLevel());
		}

		private static void Run(Indicator indicator, List<string[]> bars)
		{
			indicator.Instrument = new Instrument { FullName = "ES 03-27", MasterInstrument = new MasterInstrument { Name = "ES" } };
			indicator.BarsPeriod = new BarsPeriod { BarsPeriodType = BarsPeriodType.Day, Value = 1 };

			indicator.SetState(State.SetDefaults);
			Console.WriteLine("== {0}", indicator.Name);
			indicator.SetState(State.DataLoaded);
			indicator.SetState(State.Historical);
			indicator.Bars.Count = bars.Count;

			for (int i = 0; i < bars.Count; i++)
			{
				string[] bar = bars[i];
				indicator.CurrentBar = i;
				indicator.Time[0] = DateTime.ParseExact(bar[0] + " " + bar[1], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				indicator.Open[0] = double.Parse(bar[2], CultureInfo.InvariantCulture);
				indicator.High[0] = double.Parse(bar[3], CultureInfo.InvariantCulture);
				indicator.Low[0] = double.Parse(bar[4], CultureInfo.InvariantCulture);
				indicator.Close[0] = double.Parse(bar[5], CultureInfo.InvariantCulture);
				indicator.Volume[0] = double.Parse(bar[6], CultureInfo.InvariantCulture);
				indicator.Update();

				List<string> shown = new List<string>();
				for (int plot = 0; plot < indicator.Values.Count; plot++)
				{
					if (indicator.Values[plot].IsValidDataPoint(0))
						shown.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", indicator.PlotNames[plot], indicator.Values[plot][0]));
				}
				if (indicator.BarBrush != null)
					shown.Add("bar=" + indicator.BarBrush);
				Console.WriteLine("{0:yyyy-MM-dd} {1}", indicator.Time[0], string.Join(" ", shown));
			}
			// The historical bars are done; the last one stays the current bar.
			indicator.SetState(State.Transition);

			Console.WriteLine("{0} lines drawn", indicator.Lines.Count);
			foreach (Line line in indicator.Lines.Values.Take(3))
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  line {0}: bar {1} at {2} to bar {3} at {4}, {5}",
					line.Tag, line.StartBar, line.StartY, line.EndBar, line.EndY, line.Brush));
			}
		}

		private static void DrawingToolType(object tool)
		{
			Console.WriteLine("== drawing tool {0}, based on {1}", tool.GetType().FullName, tool.GetType().BaseType.FullName);
		}
	}
}

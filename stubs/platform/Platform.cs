// Stand-in for the charting platform (the host program) that loads the studies of src/.
// It holds only the parts of the platform's scripting API that the studies and the example
// call: the states, the bar series, the plots, the bar colour, the log and the line tool.
// It draws nothing: what a study plots, colours or draws stays readable for the example.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.Cbi
{
	public enum LogLevel
	{
		Error
	}

	public class Instrument
	{
		public string FullName { get; set; }
		public MasterInstrument MasterInstrument { get; set; }
	}

	public class MasterInstrument
	{
		public string Name { get; set; }
	}
}

namespace NinjaTrader.Data
{
	public enum BarsPeriodType
	{
		Day,
		Minute,
		Week
	}

	public class BarsPeriod
	{
		public BarsPeriodType BarsPeriodType { get; set; }
		public int Value { get; set; }
	}

	public class Bars
	{
		public int Count { get; set; }
	}
}

namespace NinjaTrader.Gui
{
	public enum PlotStyle
	{
		Bar,
		Dot,
		Line,
		StairStep
	}

	public enum DashStyleHelper
	{
		Solid
	}

	/// <summary>
	/// The pen of a plot; nothing is rendered here, so it keeps nothing.
	/// </summary>
	public class Stroke
	{
		public Stroke(Brush brush, float width)
		{
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification
	{
		Right
	}
}

namespace NinjaTrader.Gui.NinjaScript
{
	/// <summary>
	/// Only makes the namespace exist, which TrendLevel.cs names in a using.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace NinjaTrader.NinjaScript
{
	public enum State
	{
		SetDefaults,
		DataLoaded,
		Historical,
		Transition
	}

	public enum Calculate
	{
		OnBarClose,
		OnEachTick,
		OnPriceChange
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute
	{
	}

	public static class NinjaScript
	{
		/// <summary>
		/// Writes the level and the message, as the platform's log shows them.
		/// </summary>
		public static void Log(string message, LogLevel logLevel)
		{
			Console.WriteLine("{0}\t{1}", logLevel, message);
		}
	}

	/// <summary>
	/// One value a bar, indexed by bars ago from the owner's CurrentBar; a point never set stays
	/// unset.
	/// </summary>
	public class Series<T>
	{
		private readonly IndicatorBase owner;
		private readonly Dictionary<int, T> points = new Dictionary<int, T>();

		internal Series(IndicatorBase owner)
		{
			this.owner = owner;
		}

		public T this[int barsAgo]
		{
			get
			{
				T value;
				points.TryGetValue(owner.CurrentBar - barsAgo, out value);
				return value;
			}
			set { points[owner.CurrentBar - barsAgo] = value; }
		}

		public bool IsValidDataPoint(int barsAgo)
		{
			return points.ContainsKey(owner.CurrentBar - barsAgo);
		}

		/// <summary>
		/// Unsets the current bar's point.
		/// </summary>
		public void Reset()
		{
			points.Remove(owner.CurrentBar);
		}
	}

	/// <summary>
	/// What the platform gives every study. The platform sets State, Instrument, BarsPeriod,
	/// Bars, CurrentBar and the bar's values, and calls OnStateChange and OnBarUpdate through
	/// SetState and Update.
	/// </summary>
	public abstract class IndicatorBase
	{
		private readonly Dictionary<int, Brush> barBrushes = new Dictionary<int, Brush>();
		private int lastUpdatedBar = -1;

		protected IndicatorBase()
		{
			Bars = new Bars();
			Time = new Series<DateTime>(this);
			Open = new Series<double>(this);
			High = new Series<double>(this);
			Low = new Series<double>(this);
			Close = new Series<double>(this);
			Volume = new Series<double>(this);
			Values = new List<Series<double>>();
			PlotNames = new List<string>();
			Lines = new Dictionary<string, Line>();
		}

		public string Description { get; set; }
		public string Name { get; set; }
		public Calculate Calculate { get; set; }
		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool DrawHorizontalGridLines { get; set; }
		public bool DrawVerticalGridLines { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }

		public State State { get; private set; }
		public Instrument Instrument { get; set; }
		public BarsPeriod BarsPeriod { get; set; }
		public Bars Bars { get; private set; }
		public int CurrentBar { get; set; }
		public bool IsFirstTickOfBar { get; private set; }

		public Series<DateTime> Time { get; private set; }
		public Series<double> Open { get; private set; }
		public Series<double> High { get; private set; }
		public Series<double> Low { get; private set; }
		public Series<double> Close { get; private set; }
		public Series<double> Volume { get; private set; }

		/// <summary>
		/// One series a plot, in AddPlot's order; PlotNames holds their names in the same order.
		/// </summary>
		public List<Series<double>> Values { get; private set; }
		public List<string> PlotNames { get; private set; }

		/// <summary>
		/// The lines drawn on this study's chart, by tag.
		/// </summary>
		public Dictionary<string, Line> Lines { get; private set; }

		/// <summary>
		/// The colour of the current bar only; null where none was set.
		/// </summary>
		public Brush BarBrush
		{
			get
			{
				Brush brush;
				barBrushes.TryGetValue(CurrentBar, out brush);
				return brush;
			}
			set { barBrushes[CurrentBar] = value; }
		}

		protected void AddPlot(Brush brush, string name)
		{
			Values.Add(new Series<double>(this));
			PlotNames.Add(name);
		}

		protected void AddPlot(Stroke stroke, string name)
		{
			AddPlot(stroke, PlotStyle.Line, name);
		}

		protected void AddPlot(Stroke stroke, PlotStyle plotStyle, string name)
		{
			AddPlot((Brush)null, name);
		}

		protected void Log(string message, LogLevel logLevel)
		{
			NinjaScript.Log(message, logLevel);
		}

		protected virtual void OnStateChange()
		{
		}

		protected virtual void OnBarUpdate()
		{
		}

		/// <summary>
		/// Moves the study to the given state and lets it act on it.
		/// </summary>
		public void SetState(State state)
		{
			State = state;
			OnStateChange();
		}

		/// <summary>
		/// Hands the study the bar at CurrentBar; called again for the same bar, it is a later tick
		/// of that bar.
		/// </summary>
		public void Update()
		{
			IsFirstTickOfBar = CurrentBar != lastUpdatedBar;
			lastUpdatedBar = CurrentBar;
			OnBarUpdate();
		}
	}
}

namespace NinjaTrader.NinjaScript.Indicators
{
	public abstract class Indicator : IndicatorBase
	{
	}
}

namespace NinjaTrader.NinjaScript.DrawingTools
{
	/// <summary>
	/// The platform's horizontal price-level tool.
	/// </summary>
	public class PriceLevel
	{
	}

	/// <summary>
	/// A line between two bars, each given as a bar number from the first bar.
	/// </summary>
	public class Line
	{
		public string Tag { get; set; }
		public int StartBar { get; set; }
		public double StartY { get; set; }
		public int EndBar { get; set; }
		public double EndY { get; set; }
		public Brush Brush { get; set; }
	}

	public static class Draw
	{
		/// <summary>
		/// Puts a line on the owner's chart, the bars counted back from its CurrentBar; a line
		/// drawn again under the same tag replaces the earlier one.
		/// </summary>
		public static Line Line(IndicatorBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			Line line = new Line
			{
				Tag = tag,
				StartBar = owner.CurrentBar - startBarsAgo,
				StartY = startY,
				EndBar = owner.CurrentBar - endBarsAgo,
				EndY = endY,
				Brush = brush
			};
			owner.Lines[tag] = line;
			return line;
		}
	}
}

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using VirtualFileSystem;
using Matrix;
using StockData;
using Indicators;

namespace Charting
{
	/// <summary>
	/// Summary description for GraphData.
	/// </summary>
	public class GraphData : System.Windows.Forms.UserControl
	{
		public const string STOCK_DATA_TITLE		= "Stock Data";
		public const string VOLUME_DATA_TITLE		= "Volume";
		public const string STOCK_DATA				= "STOCK_DATA";
		public const string VOLUME_DATA				= "VOLUME_DATA";
		public const string MOVING_AVERAGE			= "MovingAverage";
		public const string MOVING_AVERAGE_TITLE	= "";
		public const string ROC						= "ROC";
		public const string ROC_TITLE				= "Rate of Change";
		public const string RSI						= "RSI";
		public const string RSI_TITLE				= "Relative Strength Index";
		public const string STOCHASTIC				= "Stochastic";
		public const string STOCHASTIC_TITLE		= "Stochastic";

		public const string INDICATOR_CONTENT		= "INDICATOR_CONTENT";
		public const string STOCK_CONTENT			= "STOCK_CONTENT";
		public const string VOLUME_CONTENT			= "VOLUME_CONTENT";

		public ArrayList		xData;							//the xy data to graph
		public ArrayList		yData;
		public ArrayList		xDataLegend;					//what to display in the legend
		public ArrayList		yDataLegend;
		public ArrayList		title;							//the title to place above the graph
		public ArrayList		yDataColorScheme;				//the color scheme of the xy data
		public ArrayList		numLinesPerSubGraph;
		public ArrayList		graphContent;

		public StockDataBase	stockData;
		protected bool			forceSimpleBarGraph = false;				//if true, graph as a barline graph regardless of the number of data elements
		protected bool			forceLineGraph = false;						//if true, graph as a line graph regardless of the number of data elements
		protected bool			forceLineFillGraph = false;					//if true, graph as a filled line graph regardless of the number of data elements
		private bool			newLiveData = false;
		public int				numEntries = 0;
		private bool			volumeDataAvailable = true;

		protected ArrayList		subGraphDataType = null;					//what data type are we dealing with (STOCK_DATA, VOLUME_DATA, etc)
		protected ArrayList		subData = null;								//the data to parse into data points
		protected ArrayList		graphViewButtons = null;					//the button to push if we want to hide/show this tab
		protected ArrayList		showNotHide = null;							//is this a show button or a hide button

		public Folder					folder = null;
		public GraphStyle				graphStyle = new GraphStyle();
		
		public GraphData()
		{
		}

		public GraphData(StockDataBase stockData)
		{
			subGraphDataType		= new ArrayList();
			subData					= new ArrayList();
			graphViewButtons		= new ArrayList();
			showNotHide				= new ArrayList();

			this.stockData			= stockData;

			// Placeholder entries for the stock data subgraph keep graphViewButtons and
			// showNotHide aligned by index with subData; RemoveSubGraph refuses to act when the
			// counts differ.
			graphViewButtons.Add("dummy");	//"same as for the stock data..."
			showNotHide.Add(true);			//"same as for the stock data..."
		}

		protected bool ContainsIndicatorsOnly
		{
			get
			{
				bool	indicatorsOnly = true;

				// An empty graph counts as not indicators-only; otherwise every entry must be
				// INDICATOR_CONTENT.
				if(graphContent.Count == 0) return false;
				for(int i=0; i<graphContent.Count; ++i)
				{
					indicatorsOnly &= ((string)graphContent[i] == INDICATOR_CONTENT);
				}
				return indicatorsOnly;
			}
		}
		public bool VolumeDataAvailable { get{ return volumeDataAvailable; }}
		public int NumSubGraphs { get{ return subData.Count; }}

		public bool NewLiveData
		{
			get{ return newLiveData; }
			set
			{
				// Only a folder whose DataType is "Live Data" can set the flag; any other folder,
				// or false, clears it.
				if(CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA && value != false) newLiveData = true;
				else newLiveData = false;
			}
		}

		public void AddSubGraph(object subGraphData, string subGraphDataType)
		{
			subData.Add(subGraphData);
			this.subGraphDataType.Add(subGraphDataType);
		}

		public void ReplaceSubGraph(object subData, string subGraphDataType, int subGraphIndex)
		{
			// Out-of-range indices are ignored; the list is never grown here.
			if(subGraphIndex < 0 || subGraphIndex > this.subData.Count-1)	return;
			this.subData				[subGraphIndex] = subData;
			this.subGraphDataType	[subGraphIndex] = subGraphDataType;
		}

		public void ReplaceSubGraph(object subData, int subGraphIndex)
		{
			if(subGraphIndex < 0 || subGraphIndex > this.subData.Count-1)	return;
			this.subData[subGraphIndex] = subData;
		}

		public void RemoveSubGraph(int subGraphIndex)
		{
			// Out-of-range indices and mismatched list lengths are ignored silently rather than
			// throwing.
			if(subGraphIndex	< 0 || subGraphIndex > subData.Count-1)							return;
			if(graphViewButtons.Count	!= subData.Count
				|| subGraphDataType.Count	!= subData.Count
				|| showNotHide.Count		!= subData.Count)								return;

			subData.RemoveAt				(subGraphIndex);
			graphViewButtons.RemoveAt	(subGraphIndex);
			subGraphDataType.RemoveAt	(subGraphIndex);
			showNotHide.RemoveAt			(subGraphIndex);
		}

		public void GenerateData(StockDataBase stockData)
		{
			MatrixFloat	average;
			int			movingAverageColorSchemeIndex = 0;

			// All output lists are rebuilt from scratch, so repeated calls do not accumulate
			// series.
			yData				= new ArrayList();
			xData				= new ArrayList();
			xDataLegend			= new ArrayList();
			yDataLegend			= new ArrayList();
			title				= new ArrayList();
			yDataColorScheme	= new ArrayList();
			numLinesPerSubGraph	= new ArrayList();
			graphContent		= new ArrayList();

			this.stockData		= stockData;

			// Each iteration appends to the parallel lists in subData order, so the order of
			// AddSubGraph calls decides the layout and which stock data indicators see.
			for(int subGraphDataTypeIndex=0; subGraphDataTypeIndex<subData.Count; ++subGraphDataTypeIndex)
			{
				switch((string)subGraphDataType[subGraphDataTypeIndex])
				{
					case STOCK_DATA :
						StockData2GraphData((StockDataBase)subData[subGraphDataTypeIndex]);	//pack the arraylist
						// The rest of the loop uses this instance for indicators and volume, so
						// STOCK_DATA must come before the subgraphs that depend on it, or they use
						// the argument passed to GenerateData.
						stockData = (StockDataBase)subData[subGraphDataTypeIndex];
						if(subData[subGraphDataTypeIndex] != null) numEntries = ((StockDataBase)subData[subGraphDataTypeIndex]).NumEntries;
						else numEntries = 0;	//'cause stock data isn't always a part of the display
						break;

					case VOLUME_DATA :
						// Volume takes its values from whichever stock data was current when this
						// entry is reached, not from subData.
						Volume2GraphData(stockData);
						if(stockData != null) numEntries = stockData.NumEntries;
						else numEntries = 0;
						break;

					// No title, x data or line count of its own beyond the single line: it
					// overlays the subgraph already built.
					case MOVING_AVERAGE :		//add this as part of a subgraph
						average = ((MovingAverage)subData[subGraphDataTypeIndex]).ApplyIndicator(stockData);
						numLinesPerSubGraph.Add(1);
						yData					.Add(average);
						yDataLegend				.Add("moving ave");
						graphContent			.Add(INDICATOR_CONTENT);
						// Each moving average takes the next colour so overlays differ; more
						// moving averages than MOVING_AVERAGE_COLORS entries would run past the
						// array.
						yDataColorScheme		.Add(GraphStyle.MOVING_AVERAGE_COLORS[movingAverageColorSchemeIndex++]);	//"same as for the stock data..."	'movingAverageColorSchemeIndex' to make sure we don't repeat
						break;

					case ROC :					//generate a subgraph
						ROC2GraphData(subData[subGraphDataTypeIndex],stockData);
						break;

					case RSI :					//generate a subgraph
						RSI2GraphData(subData[subGraphDataTypeIndex],stockData);
						break;

					case STOCHASTIC :
						Stochastic2GraphData(subData[subGraphDataTypeIndex],stockData);
						break;
				}
			}
		}

		private void StockData2XData(StockDataBase stockData)
		{
			// Types other than the three listed add nothing, so x data may be shorter than
			// expected.
			if(stockData == null) return;	//'cause we might be dealing only with a volume graph, and there's no restriction on how the volume is labelled

			// Matching relies on ToString returning the full type name; an override in a subclass
			// would make no case match.
			switch(stockData.ToString())
			{
				case "StockData.DailyData" :
					xData				.Add(((DailyData)stockData).date);
					xDataLegend			.Add("date");
					break;

				case "StockData.IntradayData" :
					xData				.Add(((IntradayData)stockData).date);
					xDataLegend			.Add("date");
					xData				.Add(((IntradayData)stockData).time);
					xDataLegend			.Add("time");
					break;

				case "StockData.LiveData" :
					xData				.Add(((LiveData)stockData).date);
					xDataLegend			.Add("date");
					xData				.Add(((LiveData)stockData).time);
					xDataLegend			.Add("time");
					break;
			}
		}

		private void StockData2GraphData(StockDataBase stockData)
		{
			// With null stock data nothing is added, so this subgraph contributes no title or line
			// count.
			if(stockData == null) return;	//no need - the stock data title [xDataLabel, yDataLabel] are already in place

			// The stock subgraph draws one line per colour in STOCK_COLOR_SCHEME, each series
			// added below taking one.
			for(int i=0; i<GraphStyle.STOCK_COLOR_SCHEME.Length; ++i) yDataColorScheme.Add(GraphStyle.STOCK_COLOR_SCHEME[i]);
			numLinesPerSubGraph.Add(GraphStyle.STOCK_COLOR_SCHEME.Length);
			forceSimpleBarGraph = false;

			title					.Add(STOCK_DATA_TITLE);
			graphContent			.Add(STOCK_CONTENT);

			switch(stockData.ToString())
			{
				case "StockData.DailyData" :
					xData				.Add(((DailyData)stockData).date);
					xDataLegend			.Add("date");
					yData				.Add(((DailyData)stockData).open);
					yData				.Add(((DailyData)stockData).high);
					yData				.Add(((DailyData)stockData).low);
					yData				.Add(((DailyData)stockData).close);
					yDataLegend			.Add("open");
					yDataLegend			.Add("high");
					yDataLegend			.Add("low");
					yDataLegend			.Add("close");
					break;

				case "StockData.IntradayData" :
					xData				.Add(((IntradayData)stockData).date);
					xDataLegend			.Add("date");
					xData				.Add(((IntradayData)stockData).time);
					xDataLegend			.Add("time");
					yData				.Add(((IntradayData)stockData).open);
					yData				.Add(((IntradayData)stockData).high);
					yData				.Add(((IntradayData)stockData).low);
					yData				.Add(((IntradayData)stockData).close);
					yDataLegend			.Add("open");
					yDataLegend			.Add("high");
					yDataLegend			.Add("low");
					yDataLegend			.Add("close");
					break;

				case "StockData.LiveData" :
					xData				.Add(((LiveData)stockData).date);
					xDataLegend			.Add("date");
					xData				.Add(((LiveData)stockData).time);
					xDataLegend			.Add("time");
					yData				.Add(((LiveData)stockData).open);
					yData				.Add(((LiveData)stockData).high);
					yData				.Add(((LiveData)stockData).low);
					yData				.Add(((LiveData)stockData).close);
					yDataLegend			.Add("today's open");
					yDataLegend			.Add("today's high");
					yDataLegend			.Add("today's low");
					yDataLegend			.Add("current");
					break;
			}
		}

		private void Volume2GraphData(StockDataBase volumeData)
		{
			if(volumeData == null) return;

			forceSimpleBarGraph = true;
			yDataColorScheme	.Add(GraphStyle.VOLUME_COLOR_SCHEME);
			numLinesPerSubGraph	.Add(1);
			MatrixFloat		yValues = new MatrixFloat();


			// This background text is overwritten by any later indicator subgraph, so the last one
			// processed wins.
			graphStyle.graphBackgroundText			= VOLUME_DATA_TITLE;
			graphStyle.graphBackgroundTextHeight	= 15f;
			title.Add(VOLUME_DATA_TITLE);
			graphContent.Add(VOLUME_CONTENT);

			switch(volumeData.ToString())
			{
				case "StockData.DailyData" :
					xData				.Add(((DailyData)volumeData).date);
					xDataLegend			.Add("date");
					yValues.ConvertToFloat(((DailyData)volumeData).volume);
					yData				.Add(yValues);
					break;

				case "StockData.IntradayData" :
					xData				.Add(((IntradayData)volumeData).date);
					xDataLegend			.Add("date");
					xData				.Add(((IntradayData)volumeData).time);
					xDataLegend			.Add("time");
					yValues.ConvertToFloat(((IntradayData)volumeData).volume);
					yData				.Add(yValues);
					break;
				
				case "StockData.LiveData" :
					xData				.Add(((LiveData)volumeData).date);
					xDataLegend			.Add("date");
					xData				.Add(((LiveData)volumeData).time);
					xDataLegend			.Add("time");
					// If the live volume is null or conversion throws, the series stays empty and is
					// still added, so yData stays as long as yDataLegend and the volume shows as
					// unavailable.
					try
					{
						if(((LiveData)volumeData).volume != null) yValues.ConvertToFloat(((LiveData)volumeData).volume);
					}
					catch
					{
						yValues = new MatrixFloat();
					}
					//replace total volume with volume at each point
					for(int j=yValues.data.Length-1; j>0; j--)
					{
						yValues.data[j] = yValues.data[j] - yValues.data[j-1];
						// A falling total (such as after a reset) would give a negative bar, so it
						// is clamped to zero.
						if(yValues.data[j] < 0) yValues.data[j] = 0;	//trying to prevent an error here
					}
					yData.Add(yValues);
					break;
			}
			yDataLegend.Add("volume");

			// A sum of zero, including when yValues stayed empty, marks volume as unavailable. The
			// flag is only ever set to false here, so it stays false for later calls on this
			// instance.
			float	totalVolume = 0;	//just in case the volume data isn't available on this data file...
			for(int i=0; i<yValues.data.Length; ++i) totalVolume += yValues.data[i];
			if(totalVolume == 0f) volumeDataAvailable = false;
		}
		
		private void ROC2GraphData(object subData, StockDataBase stockData)
		{
			Indicator2GraphData(((Indicators.ROC)subData).ApplyIndicator(stockData), stockData, ROC_TITLE, GraphStyle.INDICATOR_3_COLOR_SCHEME, new string[]{"roc", "overbought", "oversold"});
		}

		private void RSI2GraphData(object subData, StockDataBase stockData)
		{
			Indicator2GraphData(((Indicators.RSI)subData).ApplyIndicator(stockData), stockData, RSI_TITLE, GraphStyle.INDICATOR_3_COLOR_SCHEME, new string[]{"rsi", "overbought", "oversold"});
		}

		private void Stochastic2GraphData(object subData, StockDataBase stockData)
		{
			Indicator2GraphData(((Stochastic)subData).ApplyIndicator(stockData), stockData, STOCHASTIC_TITLE, GraphStyle.INDICATOR_4_COLOR_SCHEME, new string[]{"%Kp", "%Dp", "overbought", "oversold"});
		}


		/// <summary>
		/// Expects colorScheme and legend to have at least results.Length entries, and stockData
		/// non-null, since NumEntries is read without a check.
		/// </summary>
		private void Indicator2GraphData(MatrixFloat[] results, StockDataBase stockData, string title, Brush[] colorScheme, string[] legend)
		{
			for(int i=0; i<results.Length; ++i)	yData				.Add(results[i]);
			this.title				.Add(title);
			graphContent			.Add(INDICATOR_CONTENT);

			for(int i=0; i<results.Length; ++i)
			{
				yDataColorScheme		.Add(colorScheme[i]);
				yDataLegend				.Add(legend[i]);
			}

			numLinesPerSubGraph		.Add(results.Length);

			// Indicators add x data only through this helper, so they share the stock data's time
			// axis.
			StockData2XData(stockData);			//"pack" empty
			numEntries				= stockData.NumEntries;
			
			// Once set here, the filled line style stays on for this instance; nothing in this
			// class resets it.
			forceLineFillGraph		= true;

			graphStyle.graphBackgroundText			= title;
			graphStyle.graphBackgroundTextHeight	= 15f;
		}
	}	//end of GraphData
}	//end of Charting

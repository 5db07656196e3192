/*
 * Holds the graphs of one chart in display order, along with horizontal padding, margins and the
 * visible start and stop positions. Each graph is added with one initial subgraph built from the
 * given data, either appended or placed at a chosen position. GenerateData then stores the stock
 * data on the chart and has each graph, in list order, build its data and set up its context menu.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VirtualFileSystem;
using Indicators;
using StockData;

namespace  Charting
{
	//=======================================================================
	// Chart class used to store data for a chart.
	//=======================================================================
	public class Chart
	{
		public StockDataBase stockData;
		public SystemConfig systemConfig;
		public string lastUpdate = "";

		public VirtualFileSystem.Folder folder = null;
		public ArrayList graphs = null;
		public int xPaddingLeft = 5;
		public int xPaddingRight = 5;
		public int xMarginLeft = 0;
		public int xMarginRight = 0;
		private int xStart_ = 0;
		public int xStop = 0;

		//---------------------------------------------
		public Chart(SystemConfig systemConfig)
		{
			this.systemConfig = systemConfig;
			graphs = new ArrayList();
		}

		//---------------------------------------------
		public int xStart
			{
			get
				{
				return xStart_;
				}

			set
				{
				xStart_ = value;
				}
			}

		//---------------------------------------------
		public int NumGraphsInChart
			{
			get
				{
				return graphs.Count;
				}
			}

		//---------------------------------------------
		public void AddGraph(Graph graph, string graphDataType, object data)
			{
			// The subgraph is attached before the graph joins the list, so a listed graph already
			// holds data.
			graph.AddSubGraph(data, graphDataType);

			graphs.Add(graph);
			}

		//---------------------------------------------
		public void RemoveGraph(Graph graph)
			{
			graphs.Remove(graph);
			}

		//---------------------------------------------
		public void AddGraph(Graph graph, string graphDataType, object data, int graphPosition)
			{
			graph.AddSubGraph(data, graphDataType);

			// A negative or past-the-end position appends; for example, with 3 graphs, position 3
			// or -1 appends, while position 1 inserts before the current second graph.
			if (graphPosition < 0 || graphPosition >= graphs.Count)
				graphs.Add(graph);
			else
				graphs.Insert(graphPosition, graph);
			}

		//---------------------------------------------
		public void GenerateData(StockDataBase stockData)
			{
			// Kept on the chart before the graphs are regenerated from it.
			this.stockData = stockData;

			// Each graph builds its data before its context menu is set.
			for (int i = 0; i < graphs.Count; ++i)
				{
				((Graph) graphs[i]).GenerateData(stockData);
				((Graph) graphs[i]).SetContextMenu();
				}
			}
		}
	}

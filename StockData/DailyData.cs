/*
 * Holds one symbol's daily quotes as parallel single-column matrices, one row per trading day, and
 * moves them between memory and text files. LoadArchive parses comma-separated lines (an optional
 * header, then date, open, high, low, close, volume) into the matrices. SaveArchive writes them to
 * the archive file, first merging in the file's existing rows when FileAccess is FILE_APPEND.
 * Format reloads the archive and writes it in the layout a compressed format string describes.
 * Merge, Copy, SetROI and ClearROI work together to combine two date-sorted series row by row. All
 * ten matrices must keep the same row count, which Create sets together with numEntries.
 */
using System;
using System.Globalization;
using Matrix;
using DataIO;
using VirtualFileSystem;

namespace StockData
{
	/// <summary>
	/// Class to hold OHLC daily data. This class also provide loading and 
	/// saving functionality. 
	/// </summary>
	public partial class DailyData : StockDataBase{

		/// <summary>
		/// Type of quotes base on its adjusted status
		/// </summary>
		public const int UNADJUSTED = 1;
		public const int ADJUSTED = 2;

		/// <summary>
		/// Dates are integers that FormatData treats as YYYYMMDD digits; Merge compares them
		/// numerically, so they must sort in that order.
		/// </summary>
		public MatrixInt       date = null;
		public MatrixFloat     open = null;
		public MatrixFloat     high = null;
		public MatrixFloat     low = null;
		public MatrixFloat     close = null;
		public MatrixLongInt   volume = null;
		/// <summary>
		/// adjustedClose, adjusted, dividend and split are allocated and carried through Merge,
		/// Copy and Mirror. LoadArchive and StandardFormat read and write only the first six
		/// columns.
		/// </summary>
		public MatrixFloat     adjustedClose = null;
		public MatrixInt       adjusted = null;
		public MatrixFloat     dividend = null;
		public MatrixFloat     split = null;

		public DailyData(){}

		public DailyData(int numEntries){
			Create(numEntries);
		}

		/// <summary>
		/// Allow to dynamically resize the internal matrix
		/// </summary>
		public void Create(int numEntries){
			// A zero or negative count returns early, leaving the previous matrices and numEntries
			// in place rather than emptying them.
			if(numEntries <= 0) return;
			this.numEntries = numEntries;
			date = new MatrixInt(numEntries,1);
			open = new MatrixFloat(numEntries,1);
			high = new MatrixFloat(numEntries,1);
			low = new MatrixFloat(numEntries,1);
			close = new MatrixFloat(numEntries,1);
			volume = new MatrixLongInt(numEntries,1);
			adjustedClose = new MatrixFloat(numEntries,1);
			adjusted = new MatrixInt(numEntries,1);
			dividend = new MatrixFloat(numEntries,1);
			split = new MatrixFloat(numEntries,1);
		}

		public void LastEntry(out int index,out int lastDate)
		{
			// Needs at least one loaded row; with none, index is -1.
			index    = NumEntries - 1;
			lastDate = date.data[index] ; 
		}

		public static void LastEntry(string filename,out int index,out System.DateTime lastDate){
			DailyData dayData = new DailyData();
			dayData.LoadArchive(filename);
			dayData.LastEntry(out index,out lastDate);
		}

		/// <summary>
		/// Load Daily OHLC type data. 
		/// </summary>
		/// <param name="filename"> filename and path to be read</param>
		/// <returns> 
		/// bool value, true is file exist and loading success, otherwise false
		/// </returns>
		public bool LoadArchive(string filename,int numLastEntries){
			string[] line;
			int offset = 0;

			//try to read the data
			line = FileTextIO.Load(filename);

			//check result
			if(line == null || line.Length == 0)
				return false;
			else{
				int nLines = line.Length;
				// A trailing empty element, as left by a final line break, is not counted as a
				// row.
				if(line[line.Length-1]=="")
					nLines = line.Length - 1;

				//decode new format
				if(HeaderDetected(line[0],
							 FormatData.DEFAULT_DAILY_USED_HEADER)){
					this.header = line[0].Trim();
					offset = 1;
					nLines--;
				}else
					this.header = "";

				if(numLastEntries>0 && numLastEntries < nLines){
					offset += (nLines - numLastEntries);
					nLines = numLastEntries;
				}

				//memory allocation
				Create(nLines);
				
				//loop thru remaining stuff
				string[] element;
				for(int i=offset,k=0;i<nLines+offset;i++,k++){		
					// Each field is parsed in its own try, so a missing or malformed field leaves
					// only that cell as allocated while the rest of the row still loads. Prices
					// use the invariant culture, so a dot is always the decimal mark.
					element = line[i].Split(DEFAULT_SEPERATOR);				
					//
					//parsing and saving
					//
					try{
						this.date.data[k] = System.Convert.ToInt32(element[0]);											
					}catch{/*Empty String detection*/}
					
					try{this.open.data[k]   = (float)System.Convert.ToDouble(element[1], CultureInfo.InvariantCulture);}	
					catch{}
					try{this.high.data[k]   = (float)System.Convert.ToDouble(element[2], CultureInfo.InvariantCulture);}
					catch{}
					try{this.low.data[k]    = (float)System.Convert.ToDouble(element[3], CultureInfo.InvariantCulture);}
					catch{}
					try{this.close.data[k]  = (float)System.Convert.ToDouble(element[4], CultureInfo.InvariantCulture);}
					catch{}
					try{this.volume.data[k] = System.Convert.ToInt64(element[5]);}
					catch{}		
				}
				return true;
			}
		}

		public bool LoadArchive(string filename){
			return LoadArchive(filename,-1);
		}

		private bool ApplyFileAccess(string filename){
		
			//access file as defined
			switch(FileAccess){ 
				// Appending reads the existing archive, keeps its header and merges its rows in.
				// Rows from this object win on equal dates because Merge prefers its own side. No
				// merge happens when either side is empty.
				case FILE_APPEND:
					DailyData oldData = new DailyData();
					oldData.LoadArchive(filename);
					this.header = oldData.header;
					if(oldData.NumEntries>0)
						Merge(ref oldData);
					break;
				case FILE_OVERWRITE:
					//do nothing, use new data only
					break;
			}			
			return true;
		}

		public bool SaveArchive(string fullFilename,string symbol){
			string[] output;
			// All reading and writing here targets the archive name derived from fullFilename, not
			// fullFilename itself.
			string fname = CymeRelFolder.GetArchiveFilename(fullFilename);

			if(!FileTextIO.SubDirExist(FileTextIO.GetPath(fname)))
				FileTextIO.CreateSubDir(FileTextIO.GetPath(fullFilename),"archive\\");

			//note : order of data is important for saving operation
			ApplyFileAccess(fname);
			output   = ApplyFileFormat(STANDARD_FORMAT,"",symbol);	
			FileTextIO.Save(fname,ref output);
			return true;
		}

		public bool Format(string fullFilename,string compressedFormat,string symbol){
			//save the file based on choosen format
			string[] output;
			string ext   = FormatData.GetFileExtension(compressedFormat);
			string fname = CymeRelFolder.GetArchiveFilename(fullFilename);

			// Works from the saved archive, replacing any rows this object held, and returns false
			// if that file is missing or empty.
			if(!LoadArchive(fname))
				return false;
			
			output = ApplyFileFormat(NON_STANDARD_FORMAT,compressedFormat,symbol);	
			//empty dir before saving
			FileTextIO.DeleteWithWildCard(FileTextIO.GetPath(fullFilename),symbol+".*");
			FileTextIO.Save(fullFilename,ref output);
			return true;
		}

		private string[] ApplyFileFormat(int format,string compressedSettings,string symbol){
			string[] output = null;

			switch(format){
				case STANDARD_FORMAT:
					output      = StandardFormat();
					break;
				case NON_STANDARD_FORMAT:
					output      = NonStandardFormat(compressedSettings,symbol);
					break;
			}
			return output;
		}

		/// <summary>
		/// Create standard format for storing daily data for symbol.arc format
		/// </summary>
		/// <returns></returns>
		private string[] StandardFormat(){
			int index = 0;
			string[] output;
			if(this.header == ""){
				output = new string[numEntries] ;
			}else{
				output = new string[numEntries+1] ; /*+1 for header*/
				output[0] = this.header;
				index++;
			}
			
			for(int i=0;i<numEntries;i++){		
				output[index++]  = Convert.ToString(this.date.data[i])+','+
								  Convert.ToString(this.open.data[i], CultureInfo.InvariantCulture)+','+
								  Convert.ToString(this.high.data[i], CultureInfo.InvariantCulture)+','+
								  Convert.ToString(this.low.data[i], CultureInfo.InvariantCulture)+','+
								  Convert.ToString(this.close.data[i], CultureInfo.InvariantCulture)+','+
								  Convert.ToString(this.volume.data[i]);										
			}
			return output;
		}


		/// <summary>
		/// Merge data 
		/// </summary>
		/// <param name="dailyData">merged input</param>
		/// <returns>true if success, merged output is stored as calling class</returns>
		public bool Merge(ref DailyData dailyData){
			// Both series must be non-empty. They are walked like a merge sort, so each must
			// already be in ascending date order.
			if(dailyData == null || 
				dailyData.NumEntries <= 0 || 
				this.NumEntries <= 0)
				return false;		

			DailyData merged ;
			DailyData current = this;
			// Column 0 of this table holds the source row index and column 1 the source (0 for
			// this, 1 for dailyData). Column 1 is addressed by adding xSize, the row count.
			MatrixInt mergeDateTable = new MatrixInt(
			   this.NumEntries+dailyData.NumEntries,2);
			int xSize = mergeDateTable.DimX;

			//merge the data
			long date0,date1;
			int i0=0,i1=0,numMergeTable=0;
			for(int curMergeTable=0;curMergeTable<this.NumEntries+dailyData.NumEntries;curMergeTable++){
				// An exhausted side gets a maximum value so the other side is always chosen. The
				// two different maxima keep them from comparing equal, and the loop stops once
				// both sides are used up.
				if(i0 < this.NumEntries)
					date0 = this.date.data[i0];
				else
					date0 = Int32.MaxValue;

				if(i1 < dailyData.numEntries)
					date1 = dailyData.date.data[i1];
				else
					date1 = Int64.MaxValue;

				if(i0 < this.NumEntries || i1 < dailyData.numEntries)
					numMergeTable++;
				else
					break;

				// The smaller date is taken first. Example: this holds dates 2 and 4 and dailyData
				// holds 1 and 2. The walk records dailyData row 0, then this row 0 for the shared
				// date 2 (both indexes advance), then this row 1, giving three merged rows: 1, 2,
				// 4.
				if(date1 < date0 && 
					 i1 < dailyData.numEntries){//dailyData newer date
					mergeDateTable.data[curMergeTable] = i1;
					mergeDateTable.data[curMergeTable+xSize] = 1;
					i1++;
				}else if(date0 == date1){//same date , use first input
					mergeDateTable.data[curMergeTable] = i0;
					mergeDateTable.data[curMergeTable+xSize] = 0;
					i0++;i1++;
				}else if(date1 > date0 && 
					i0 < this.NumEntries){//dailyData2 older date
					mergeDateTable.data[curMergeTable] = i0;
					mergeDateTable.data[curMergeTable+xSize] = 0;
					i0++;
				}
			}

			//build result data
			merged = new DailyData(numMergeTable);
			for(int curData=0;curData<merged.numEntries;curData++){
				i0                                 = mergeDateTable.data[curData];
				i1                                 = mergeDateTable.data[curData+xSize];
				merged.SetROI(curData,1);
				if(i1 == 0){
					current.SetROI(i0,1);
					merged.Copy(ref current);
				}
				else if(i1 == 1){
					dailyData.SetROI(i0,1);
					merged.Copy(ref dailyData);
				}
			}
			// this is reallocated to the merged size, and merged's region is cleared so the whole
			// series is copied back. dailyData's region is cleared so the caller gets it back
			// unrestricted.
			this.Create(merged.NumEntries);
			merged.ClearROI();
			this.Copy(ref merged);
			dailyData.ClearROI();
			return true;
		}
		
		public void Mirror(){
			date.MirrorY();
			open.MirrorY();
			high.MirrorY();
			low.MirrorY();
			close.MirrorY();
			volume.MirrorY();
			adjustedClose.MirrorY();
			adjusted.MirrorY();
			split.MirrorY();
			dividend.MirrorY();
		}

		/// <summary>
		/// Copies each of the ten matrices from dailyData; when copying single rows, callers first
		/// set matching regions with SetROI.
		/// </summary>
		public bool Copy(ref DailyData dailyData){
			date.Copy(ref dailyData.date);
			open.Copy(ref dailyData.open);
			low.Copy(ref dailyData.low);
			high.Copy(ref dailyData.high);
			close.Copy(ref dailyData.close);
			volume.Copy(ref dailyData.volume);
			adjustedClose.Copy(ref dailyData.adjustedClose);
			adjusted.Copy(ref dailyData.adjusted);	
			dividend.Copy(ref dailyData.dividend);	
			split.Copy(ref dailyData.split);	
			return true;
		}

		/// <summary>
		/// Applies the same region to all ten matrices so they stay aligned; ClearROI undoes it for
		/// all of them.
		/// </summary>
		public bool SetROI(int startIndex,int blockSize){
			date.SetROI(startIndex,blockSize);
			open.SetROI(startIndex,blockSize);
			low.SetROI(startIndex,blockSize);
			high.SetROI(startIndex,blockSize);
			close.SetROI(startIndex,blockSize);
			volume.SetROI(startIndex,blockSize);
			adjustedClose.SetROI(startIndex,blockSize);
			adjusted.SetROI(startIndex,blockSize);	
			dividend.SetROI(startIndex,blockSize);	
			split.SetROI(startIndex,blockSize);	
			return true;
		}

		public bool ClearROI(){
			date.ClearROI();
			open.ClearROI();
			low.ClearROI();
			high.ClearROI();
			close.ClearROI();
			volume.ClearROI();
			adjustedClose.ClearROI();
			adjusted.ClearROI();	
			dividend.ClearROI();	
			split.ClearROI();	
			return true;
		}

		/// <summary>
		/// Linear search returning the first row whose date equals searchDate, or -1 when none
		/// does.
		/// </summary>
		public int DateToIndex(int searchDate){
			for(int i=0;i<numEntries;i++)
				if(date.data[i]==searchDate)
					return i;
			return -1;
		}
	}
}

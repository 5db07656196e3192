/*
 * Holds a live price series as eight parallel column matrices, the intraday fields plus upDown,
 * and keeps it in a CSV file whose lines start with the symbol. SaveArchive sets FileAccess from
 * its append flag, merges the rows already in the file when appending and rewrites the whole file.
 * LoadArchive reads the same nine-field layout and skips the symbol, so files written here load
 * back into the same columns. NewTradingDay compares the stored last date with the last date in
 * memory, and the conversion methods copy rows into IntradayData or DailyData, dropping upDown.
 */
using System;
using System.Globalization;
using Matrix;
using DataIO;
using VirtualFileSystem;

namespace StockData
{
    public  class   LiveData:StockDataBase
    {
        ///
        /// Contents
        ///

        public MatrixInt    date                        =   null;
        /// <summary>
        /// Row i of every column belongs to the same entry; upDown is the column this series adds
        /// to the intraday fields and sits at field index 7 in the file, between close and volume.
        /// </summary>
        public MatrixInt    time                        =   null;
        public  MatrixFloat open                        =   null;
        public  MatrixFloat high                        =   null;
        public  MatrixFloat low                         =   null;
        public  MatrixFloat close                       =   null;
        public  MatrixFloat upDown                      =   null;
        public  MatrixLongInt   volume                  =   null;



        ///
        /// Constructor
        ///

        public LiveData() {}

        public LiveData(int numEntries) { Create(numEntries); }

        public void Create(int numEntries) 
        {
            // A count of zero or less allocates nothing, leaving numEntries and the existing
            // columns unchanged; otherwise all eight columns are replaced together so their
            // lengths match.
            if(numEntries <= 0)  return;

            this.numEntries =   numEntries;

            date            =   new MatrixInt(numEntries,    1);
            open            =   new MatrixFloat(numEntries,    1);
            high            =   new MatrixFloat(numEntries,    1);
            low             =   new MatrixFloat(numEntries,    1);
            close           =   new MatrixFloat(numEntries,    1);
            volume          =   new MatrixLongInt(numEntries,   1);
            time            =   new MatrixInt(numEntries,    1);
            upDown          =   new MatrixFloat(numEntries,    1); 
        }


        /// <summary>
        /// Sets FileAccess before ApplyFileAccess reads it, and the value stays set on this object
        /// afterwards. Unlike IntradayData.SaveArchive, it reads and writes fullFilename itself,
        /// with no archive folder. Returns true on every path.
        /// </summary>
        public  bool    SaveArchive(string fullFilename, string symbol, bool append)
        {
            if(append)              FileAccess          =   FILE_APPEND;
            else                    FileAccess          =   FILE_OVERWRITE;

            // In append mode the existing file must be read before Save rewrites it, or its rows
            // would be lost.
            ApplyFileAccess(fullFilename);

            string[]    fileContents                    =   StandardFormat(symbol);

            FileTextIO.Save(fullFilename, ref fileContents);

            return  true;
        }

        /// <summary>
        /// Returns true when the file cannot be loaded, holds no rows, or ends on a date earlier
        /// than the last date in memory, and false when the stored last date is the same or later.
        /// Expects this series to have at least one row and both series to end on their latest
        /// date. Example: stored last date 6 against in-memory 7 gives true; 7 against 7 gives
        /// false.
        /// </summary>
        public  bool    NewTradingDay(string fullFilename)
        {
            LiveData    liveData                        =   new LiveData();

            if(!liveData.LoadArchive(fullFilename))                       return  true;
            if(liveData.NumEntries == 0)                                  return  true;
            if(liveData.date.data[liveData.NumEntries-1] < date.data[NumEntries-1])   return  true;   
          
            return  false;  
        }

        /// <summary>
        /// The load result is ignored; the outcome depends only on ConvertToPseudoIntraday, which
        /// returns false and leaves intradayData null when the loaded series has no rows.
        /// </summary>
        public  static  bool    LoadArchiveAsPseudoIntraday(   out IntradayData    intradayData, string fullFilename)
        {
            intradayData        =   null;

            LiveData    stockData   =   new LiveData();

            stockData.LoadArchive(fullFilename);

            return  stockData.ConvertToPseudoIntraday(out intradayData);
        }

        #region CsvFile

        #region Private Methods

        /// <summary>
        /// With FileAccess FILE_APPEND, loads filename and folds its rows into this series; any
        /// other value leaves the series unchanged. In the append path the archive's header
        /// replaces this series' header whether or not rows follow.
        /// </summary>
        private bool ApplyFileAccess(string filename)
        {
            switch(FileAccess)
            {
                case    FILE_APPEND:
                {
                    LiveData        archiveData
                                        =   new LiveData();

                    // The load result is not checked; only archiveData.NumEntries decides what
                    // happens next.
                    archiveData.LoadArchive(filename);

                    // Take over the header of the archive file
                    base.header         =   archiveData.header;

                    // Copy newly entries into the original data series

                    // Only merge when the file already contains entries; a series with no rows
                    // takes them over.
                    if(archiveData.NumEntries > 0)
                    {
                        if(NumEntries == 0)
                        {
                            // Merge returns false when this series is empty, so the archive is
                            // copied in directly: Create sizes the columns to the archive and Copy
                            // fills them.
                            Create(archiveData.NumEntries);
                            Copy(ref archiveData);
                        }
                        else
                            Merge(ref archiveData); 
                    }

                    break;
                }
                
                case    FILE_OVERWRITE:
                {
                    break;
                }

                // Default is overwrite, so nothing todo
                default:
                    break;
            }

            return  true;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Replaces the series with the rows of a file in the layout written by StandardFormat:
        /// symbol, date, time, open, high, low, close, upDown and volume. The symbol in field 0 is
        /// not read. Returns false only when the file yields no lines, and uses the same header
        /// constant as IntradayData.
        /// </summary>
        public  bool    LoadArchive(string  filename)
        {
            string[] fileContents   =   null;
            int headerOffset        =   0;


            fileContents            =   FileTextIO.Load(filename);

            if(fileContents == null || fileContents.Length == 0)    
                return false;

            int numEntries          =   fileContents.Length;

            // Skip trailing empty entry when creating the <data> string array
            if(fileContents[fileContents.Length-1] == "")          
                numEntries          =   fileContents.Length-1;

            // Test first line if its the header
            if(this.HeaderDetected(fileContents[0], FormatData.DEFAULT_INTRADAY_USED_HEADER))
            {
                // The header is kept so StandardFormat writes it back; a file without one leaves
                // header empty and no header line is written.
                this.header         =   fileContents[0].Trim();

                headerOffset        =   1;
                numEntries--;
            }
            else
            {
                this.header         =   "";
            }

            // Create according data objects after the raw data entries were processed
            this.Create(numEntries);

            string[]    entries     =   null;
            int i                   =   headerOffset;
            int j                   =   0;

            while(i < numEntries+headerOffset)
            {
                // ProcessEntry
                string entry        =   fileContents[i];
                entries             =   entry.Split(DEFAULT_SEPERATOR);

                // Date
                try
                {
                    // Field indexes are one higher than in IntradayData because field 0 holds the
                    // symbol. A missing or unparsable field is caught by its own block, leaving
                    // that value unchanged while the rest of the line is read.
                    this.date.data[j]   =   Convert.ToInt32(entries[1]);
                }
                catch
                {
                }

                // Time
                try
                {
                    this.time.data[j]   =   Convert.ToInt32(entries[2]);
                }
                catch
                {
                }

                // Open
                try
                {
                    this.open.data[j]   =   (float)Convert.ToDouble(entries[3], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // High
                try
                {
                    this.high.data[j]   =   (float)Convert.ToDouble(entries[4], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Low
                try
                {
                    this.low.data[j]    =   (float)Convert.ToDouble(entries[5], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Close
                try
                {
                    this.close.data[j]  =   (float)Convert.ToDouble(entries[6], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Updown
                try
                {
                    // upDown is parsed like the prices, with the invariant culture, and narrowed
                    // to float.
                    this.upDown.data[j] =   (float)Convert.ToDouble(entries[7], CultureInfo.InvariantCulture);
                }
                catch
                {
                }


                // volume
                try
                {
                    this.volume.data[j] =   Convert.ToInt64(entries[8]);
                }
                catch
                {
                }

                i++;
                j++;
            }
            
            return  true;
        }

        /// <summary>
        /// Writes nine fields per line: the symbol first, then date, time, OHLC, upDown and volume.
        /// Prices are written with a decimal point whatever the current culture.
        /// </summary>
        private string[] StandardFormat(string symbol)
        {
            // offset shifts rows down by one when the header takes slot 0; with an empty header
            // the array holds exactly numEntries lines.
            int         offset              =   0;
            string[]    fileContents        =   null;
 
            // Prepare writing header
            if(header == "")                    fileContents        =   new string[numEntries];
            else
            {
                                                fileContents        =   new string[numEntries+1];
                                                fileContents[0]     =   header;
                                                offset              =   1;
            }

            // Prepare csv lines
            for(int i = 0; i < numEntries; i++)
            {
                // The same symbol is written on every line, and LoadArchive skips it when reading
                // back.
                fileContents[offset++] =      symbol            +   ","  + 
                                            Convert.ToString(date.data[i] )     +  ","  +
                                            Convert.ToString(time.data[i])      +  ","  +    
                                            Convert.ToString(open.data[i], CultureInfo.InvariantCulture)      +  ","  +    
                                            Convert.ToString(high.data[i], CultureInfo.InvariantCulture)      +  ","  +    
                                            Convert.ToString(low.data[i], CultureInfo.InvariantCulture)       +  ","  +    
                                            Convert.ToString(close.data[i], CultureInfo.InvariantCulture)     +  ","  +
                                            Convert.ToString(upDown.data[i], CultureInfo.InvariantCulture)    +  ","  +
                                            Convert.ToString(volume.data[i]);
            }

            return  fileContents;
        }

        /// <summary>
        /// Builds a one-entry DailyData from row 0 alone; the other rows are not read, and time and
        /// upDown are not carried over. Expects at least one row.
        /// </summary>
        public  void    ConvertToDaily(out DailyData dailyData)
        {
            dailyData                   =   new DailyData(1);

            dailyData.date.data[0]      =   date.data[0];
            dailyData.open.data[0]      =   open.data[0];
            dailyData.high.data[0]      =   high.data[0];
            dailyData.low.data[0]       =   low.data[0];
            dailyData.close.data[0]     =   close.data[0];
            dailyData.volume.data[0]    =   volume.data[0];
        }

        /// <summary>
        /// Copies every row into a new IntradayData of the same length, dropping upDown. Returns
        /// false with intradayData null when there are no rows.
        /// </summary>
        public	bool	ConvertToPseudoIntraday(   out IntradayData    intradayData)
        {
            intradayData    =   null;

            if(numEntries == 0)     return  false;

            intradayData    =   new IntradayData(numEntries);

            for(int i = 0; i < numEntries; i++)
            {
                intradayData.date.data[i]       =   date.data[i];
                intradayData.time.data[i]       =   time.data[i];
                intradayData.open.data[i]       =   open.data[i];
                intradayData.high.data[i]       =   high.data[i];
                intradayData.low.data[i]        =   low.data[i];
                intradayData.close.data[i]      =   close.data[i];
                intradayData.volume.data[i]     =   volume.data[i];
            }

            return  true;
        }

        /// <summary>
        /// Does the same two-way merge as IntradayData.Merge on the key date*10000 + time, with
        /// upDown carried along by Copy. It assumes both series are sorted ascending, and on equal
        /// keys it keeps the row of this series and drops the one from liveData; the result
        /// replaces this series. Returns false and changes nothing when either series is empty.
        /// </summary>
        private bool    Merge(ref   LiveData    liveData)
        {
            if(liveData == null || liveData.NumEntries <= 0 || NumEntries <= 0)  return false;

            LiveData    inputData           =   this;
            // The code reads data[i] as the source row and data[i + DimX] as the source flag, 0
            // for this series and 1 for liveData; N + M rows cover the case with no shared keys.
            MatrixInt    matrixOfIndex       =   new MatrixInt(NumEntries+liveData.NumEntries, 2);

            int         DimX                =   matrixOfIndex.DimX;

            // Step 1 => Find all indices
            long        inputTimeSlot       =   0;
            long        newTimeSlot         =   0;

            int         inputJ              =   0;
            int         newJ                =   0;
            int         k                   =   0;

            for(int i=0; i < NumEntries+liveData.NumEntries; i++)
            {
                // Example: date 7 with time 1545 gives key 71545. An exhausted series gets
                // Int64.MaxValue, so the other always wins the comparison.
                if(inputJ < NumEntries)    inputTimeSlot     =   date.data[inputJ]*10000L + time.data[inputJ];
                else                       inputTimeSlot     =   Int64.MaxValue;

                if(newJ < liveData.numEntries)    newTimeSlot       =   liveData.date.data[newJ]*10000L + liveData.time.data[newJ];
                else                                  newTimeSlot       =   Int64.MaxValue;
                
                // k counts output rows and the loop stops once both series are exhausted.
                if(inputJ < NumEntries || newJ < liveData.numEntries)   k++;
                else                                                        break;

                // Example with this series keyed [5, 8] and liveData [5]: row 0 matches on 5 and
                // takes this[0] while both advance, and row 1 takes this[1] against
                // Int64.MaxValue; then both are exhausted and k is 2.
                if(newTimeSlot < inputTimeSlot && newJ < liveData.numEntries)
                {
                    matrixOfIndex.data[i]           =   newJ;
                    matrixOfIndex.data[i + DimX]    =   1;

                    newJ++;

                }
                else
                if(newTimeSlot == inputTimeSlot)
                {
                    matrixOfIndex.data[i]           =   inputJ;
                    matrixOfIndex.data[i + DimX]    =   0;

                    inputJ++;
                    newJ++;
                }
                else
                if(newTimeSlot > inputTimeSlot && inputJ < NumEntries)
                {
                    matrixOfIndex.data[i]           =   inputJ;
                    matrixOfIndex.data[i + DimX]    =   0;

                    inputJ++;
                }
            }

            // Step 2 => Merge entries
            LiveData                mergedData          =   new LiveData(k);

            for(int i = 0; i < mergedData.numEntries; i++)
            {
                // inputJ now holds the recorded row index and newJ the source flag.
                inputJ                                  =   matrixOfIndex.data[i];
                newJ                                    =   matrixOfIndex.data[i+DimX];

                // Merge relies on one-row ROIs on target and source so that Copy moves just this
                // row across all eight columns.
                mergedData.SetROI(i, 1);

                if(newJ == 0)
                {
                    inputData.SetROI(inputJ, 1);    
                    mergedData.Copy(ref inputData);
                }
                else
                if(newJ == 1)
                {
                    liveData.SetROI(inputJ, 1);
                    mergedData.Copy(ref liveData);
                }
            }

            // Create replaces this series' columns, so it must wait until step 2 has read every
            // row of this series.
            Create(mergedData.NumEntries);

            // The ROI on mergedData is cleared first so the whole merged series is copied across.
            mergedData.ClearROI();
            Copy(ref mergedData);

            // Clear Roi
            liveData.ClearROI();

            return  true;
        }

        #endregion
        #endregion


        #region Public Methods
        /// <summary>
        /// Copies all eight columns, upDown included, through the matrix Copy; Merge calls it with
        /// one-row ROIs set on both sides, and ApplyFileAccess calls it on a freshly sized series.
        /// </summary>
        public  bool            Copy(ref LiveData   liveData)
        {
            date.Copy(      ref liveData.date);
            time.Copy(      ref liveData.time);
            open.Copy(      ref liveData.open);
            high.Copy(      ref liveData.high);
            low.Copy(       ref liveData.low);
            close.Copy(     ref liveData.close);
            volume.Copy(    ref liveData.volume);
            upDown.Copy(    ref liveData.upDown);

            return  true;
        }   

        /// <summary>
        /// Windows all eight columns together, upDown included, so row positions stay aligned for
        /// Copy.
        /// </summary>
        public  bool            SetROI(int startIndex, int blockSize)
        {
            open.SetROI(startIndex,     blockSize);
            time.SetROI(startIndex,     blockSize);
            low.SetROI(startIndex,      blockSize);
            high.SetROI(startIndex,     blockSize);
            close.SetROI(startIndex,    blockSize);
            date.SetROI(startIndex,     blockSize);
            volume.SetROI(startIndex,   blockSize);
            upDown.SetROI(startIndex,   blockSize);

            return  true;
        }

        /// <summary>
        /// Removes the window from all eight columns; Merge calls it on mergedData before the
        /// whole-series Copy and on liveData when it is done.
        /// </summary>
        public  bool            ClearROI()
        {
            open.ClearROI();
            time.ClearROI();
            low.ClearROI();
            high.ClearROI();
            close.ClearROI();
            date.ClearROI();
            volume.ClearROI();
            upDown.ClearROI();

            return  true;
        }
        #endregion
    }
}

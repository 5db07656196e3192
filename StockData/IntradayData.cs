/*
 * Holds an intraday price series as seven parallel column matrices (date, time, open, high, low,
 * close, volume) and moves it between memory and CSV text files. SaveArchive writes the series
 * into an archive file. When FileAccess is FILE_APPEND it first folds in the rows already stored
 * there. Format reloads that archive, renders it with the settings-driven layout and replaces the
 * symbol's files in the target folder. LoadArchive and StandardFormat use the same field order,
 * and merging relies on SetROI, Copy and ClearROI to move single rows while Create keeps all
 * columns the same length.
 */
using System;
using System.Globalization;
using Matrix;
using DataIO;
using VirtualFileSystem;

namespace StockData
{
    public partial class IntradayData:StockDataBase
    {
        ///
        /// Contents
        ///

        public MatrixInt   date                     =   null;
        /// <summary>
        /// Each column is a numEntries x 1 matrix and row i of every column belongs to the same
        /// entry, so all columns are allocated together by Create and windowed together by SetROI.
        /// </summary>
        public MatrixInt   time                     =   null;
        public MatrixFloat open                     =   null;
        public MatrixFloat high                     =   null;
        public MatrixFloat low                      =   null;
        public MatrixFloat close                    =   null;
        public MatrixLongInt volume                 =   null;



        ///
        /// Constructor
        ///

        public IntradayData() {}

        public IntradayData(int numEntries) { Create(numEntries); }

        public void Create(int numEntries) 
        {
            // A count of zero or less allocates nothing and leaves numEntries and the existing
            // columns as they were; LoadArchive reaches this with a header-only file.
            if(numEntries <= 0)  return;

            this.numEntries =   numEntries;

            // Every column is replaced by a new matrix, so the data held in the old matrices is
            // dropped; Merge calls this to resize the series only after it has read the old rows.
            date            =   new MatrixInt   (numEntries,    1);
            time            =   new MatrixInt   (numEntries,    1);
            open            =   new MatrixFloat (numEntries,    1);
            high            =   new MatrixFloat (numEntries,    1);
            low             =   new MatrixFloat (numEntries,    1);
            close           =   new MatrixFloat (numEntries,    1);
            volume          =   new MatrixLongInt(numEntries,   1);
        }
        

        /// <summary>
        /// Writes the series to the archive file derived from fullFilename, creating an archive
        /// subfolder beside fullFilename when the archive's folder is missing. The merge step must
        /// run before formatting so the written text includes rows taken from the existing archive.
        /// The method returns true on every path.
        /// </summary>
        public bool SaveArchive(string fullFilename, string symbol)
        {
            string          archiveFilename     =   CymeRelFolder.GetArchiveFilename(fullFilename);

            if( !FileTextIO.SubDirExist(FileTextIO.GetPath(archiveFilename)))
                FileTextIO.CreateSubDir(FileTextIO.GetPath(fullFilename), @"archive\");

            // Load already exisiting archive file and add / merge / overwrite data
            ApplyFileAccess(archiveFilename);

            // Convert to csv and save
            string[]    fileContents    =   ApplyFileFormat(STANDARD_FORMAT, "", symbol);

            FileTextIO.Save(archiveFilename, ref fileContents);

            return  true;
        }
       
        /// <summary>
        /// Rebuilds the output file for symbol from its archive: the archive replaces the current
        /// contents of this series, is rendered with NON_STANDARD_FORMAT using compressedSettings
        /// and is saved to fullFilename. Returns false without touching any file when the archive
        /// yields no lines.
        /// </summary>
        public bool Format(string fullFilename, string compressedSettings, string symbol)
        {
            string      archiveFilename =   CymeRelFolder.GetArchiveFilename(fullFilename);

            if(!LoadArchive(archiveFilename))         return  false;

            // Convert to csv and save
            string[]    fileContents    =   ApplyFileFormat(NON_STANDARD_FORMAT, compressedSettings, symbol);

            // Files in the target folder whose names start with the symbol and an underscore are
            // deleted before the new file is written; the save must follow the delete, or the new
            // file could be removed if its name matches the pattern.
            FileTextIO.DeleteWithWildCard(FileTextIO.GetPath(fullFilename), symbol + "_*.*");

            FileTextIO.Save(fullFilename, ref fileContents);

            return  true;
        }

        /// <summary>
        /// Replaces the series with the rows of a CSV file in the layout
        /// date,time,open,high,low,close,volume. Returns false only when the file yields no lines,
        /// and true otherwise, even when fields fail to parse. Example: lines [header, r1, r2, ""]
        /// give 4, then 3 after dropping the trailing empty line, then 2 after the header, so r1
        /// and r2 become entries 0 and 1.
        /// </summary>
        public  bool LoadArchive(string  filename)
        {
            string[]    fileContents        =   null;
            int         headerOffset        =   0;


            fileContents                    =   FileTextIO.Load(filename);

            if(fileContents == null || fileContents.Length == 0)    
                return false;

            // Only a single trailing empty line is dropped; an empty line elsewhere is parsed as a
            // row whose fields all fail and keep their previous values.
            int numEntries                  =   fileContents.Length;

            // Skip trailing empty entry when creating the <data> string array
            if(fileContents[fileContents.Length-1] == "")          
                numEntries                  =    fileContents.Length-1;

            // Test first line if its the header
            if(this.HeaderDetected(fileContents[0], FormatData.DEFAULT_INTRADAY_USED_HEADER))
            {
                // The header is kept so StandardFormat can write it back; a file without one
                // leaves header empty, and StandardFormat then writes no header line.
                this.header                 =   fileContents[0].Trim();

                headerOffset                =   1;
                numEntries--;
            }
            else
            {
                this.header                 =   "";
            }

            // Create according data objects after the raw data entries were processed
            this.Create(numEntries);

            string[]        entries         =   null;
            int             i               =   headerOffset;
            int             j               =   0;

            // i walks the file lines and j the entry rows; the two differ by headerOffset.
            while(i < numEntries+headerOffset)
            {
                // ProcessEntry
                string      entry           =   fileContents[i];
                entries                     =   entry.Split(DEFAULT_SEPERATOR);

                // Date
                try
                {
                    // Each field has its own try block, so a missing or malformed field leaves
                    // only that value unchanged and the rest of the line is still read. Date and
                    // time are parsed with the current culture, prices with the invariant culture,
                    // which expects a point as decimal separator.
                    this.date.data[j]       =   Convert.ToInt32(entries[0]);
                }
                catch
                {
                }

                // Time
                try
                {
                    this.time.data[j]       =   Convert.ToInt32(entries[1]);
                }
                catch
                {
                }

                // Open
                try
                {
                    // The value is parsed as double and narrowed to float, so digits beyond float
                    // precision are lost.
                    this.open.data[j]       =   (float)Convert.ToDouble(entries[2], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // High
                try
                {
                    this.high.data[j]       =   (float)Convert.ToDouble(entries[3], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Low
                try
                {
                    this.low.data[j]        =   (float)Convert.ToDouble(entries[4], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Close
                try
                {
                    this.close.data[j]      =   (float)Convert.ToDouble(entries[5], CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // volume
                try
                {
                    this.volume.data[j]     =   Convert.ToInt64(entries[6]);
                }
                catch
                {
                }

                i++;
                j++;
            }
            
            return  true;
        }
     
        #region CsvFile


        #region Private Methods

        /// <summary>
        /// With FileAccess FILE_APPEND, loads the existing file and merges it into this series. Any other
        /// value leaves the series as it is, so the save that follows replaces the file.
        /// </summary>
        private bool ApplyFileAccess(string filename)
        {
            switch(FileAccess)
            {
                case    FILE_APPEND:
                {
                    IntradayData        archiveData
                                        =   new IntradayData();

                    // The load result is not checked; only archiveData.NumEntries decides whether
                    // a merge happens. Merge returns false at once when this series itself has no
                    // rows, so in that case only the archive's header is taken over and its rows
                    // are not kept.
                    archiveData.LoadArchive(filename);

                    // Take over the header of the archive file
                    base.header         =   archiveData.header;

                    // Copy newly entries into the original data series

                    // Only merge when the file already contains entries
                    if(archiveData.NumEntries > 0)
                        Merge(ref archiveData); 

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
 
        /// <summary>
        /// STANDARD_FORMAT is the standard CSV and NON_STANDARD_FORMAT the settings-driven layout. Any other value
        /// returns null.
        /// </summary>
        private string[]    ApplyFileFormat(int format, string compressedSettings, string symbol)
        {
            string[]    fileContents                    =   null;

            switch(format)
            {
                case    STANDARD_FORMAT:
                {
                    fileContents                        =   StandardFormat();
                    break;
                }

                case    NON_STANDARD_FORMAT:
                {
                    fileContents                        =   NonStandardFormat(compressedSettings, symbol);
                    break;
                }
            }

            return  fileContents;

        }

        /// <summary>
        /// The header line is written only when it is non-empty. Prices use the invariant culture,
        /// so the decimal separator is a point whatever the machine's locale.
        /// </summary>
        private string[] StandardFormat()
        {
            // offset is 1 when the header occupies slot 0, so row i lands at fileContents[i +
            // offset]; for example, 3 entries with a header give a 4-line array.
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
                // Fields follow the order LoadArchive reads them, so a file saved here loads back
                // into the same columns.
                fileContents[offset++]                              =   date.data[i].ToString() + "," 
                                                                            + time.data[i].ToString() + "," 
                                                                            + open.data[i].ToString(CultureInfo.InvariantCulture) + "," 
                                                                            + high.data[i].ToString(CultureInfo.InvariantCulture) + "," 
                                                                            + low.data[i].ToString(CultureInfo.InvariantCulture)  + "," 
                                                                            + close.data[i].ToString(CultureInfo.InvariantCulture) + ","                                                                                + volume.data[i].ToString();
            }

            return  fileContents;
        }

        /// <summary>
        /// Merges the rows of intradayData into this series as a two-way merge on the key
        /// date*10000 + time, assuming both series are sorted ascending by that key. Step 1
        /// records, for each output row, the source series and row; step 2 copies those rows into a
        /// new series that then replaces this one. Returns false and changes nothing when either
        /// series is empty.
        /// </summary>
        private bool Merge(ref   IntradayData    intradayData)
        {
            if(intradayData == null || intradayData.NumEntries <= 0 || NumEntries <= 0)  return false;

            IntradayData    inputData           =   this;
            // Sized for the case of no shared keys, N + M rows. The code reads data[i] as the
            // source row index and data[i + DimX] as the source flag, 0 for this series and 1 for
            // intradayData.
            MatrixInt       matrixOfIndex       =   new MatrixInt(NumEntries+intradayData.NumEntries, 2);

            int             DimX                =   matrixOfIndex.DimX;

            // Step 1 => Find all indices
            long            inputTimeSlot       =   0;
            long            newTimeSlot         =   0;

            int             inputJ              =   0;
            int             newJ                =   0;
            int             k                   =   0;

            for(int i=0; i < NumEntries+intradayData.NumEntries; i++)
            {
                // The key puts date above time, so date 7 and time 930 give 70930; it orders
                // correctly only while time stays below 10000. An exhausted series gets
                // Int64.MaxValue, so the other series always wins the comparison.
                if(inputJ < NumEntries)    inputTimeSlot     =   date.data[inputJ]*10000L + time.data[inputJ];
                else                       inputTimeSlot     =   Int64.MaxValue;

                if(newJ < intradayData.numEntries)    newTimeSlot       =   intradayData.date.data[newJ]*10000L + intradayData.time.data[newJ];
                else                                  newTimeSlot       =   Int64.MaxValue;
                
                // k counts output rows; once both series are exhausted the loop stops, so with
                // shared keys k ends below N + M and the remaining index rows stay unused.
                if(inputJ < NumEntries || newJ < intradayData.numEntries)   k++;
                else                                                        break;

                // Example with this series keyed [10, 20] and intradayData [15, 20, 30]: row 0
                // takes this[0], row 1 intradayData[0], row 2 this[1] while intradayData[1] is
                // skipped as a duplicate, and row 3 intradayData[2]; then both are exhausted and k
                // is 4.
                if(newTimeSlot < inputTimeSlot && newJ < intradayData.numEntries)
                {
                    matrixOfIndex.data[i]           =   newJ;
                    matrixOfIndex.data[i + DimX]    =   1;

                    newJ++;

                }
                else
                if(newTimeSlot == inputTimeSlot)
                {
                    // On an equal key the row of this series is kept and the row of intradayData
                    // is skipped; in the append path of SaveArchive, rows in memory therefore take
                    // the place of archive rows with the same key.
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
            IntradayData    mergedData              =   new IntradayData(k);

            // From here inputJ holds the recorded row index and newJ the source flag, whichever
            // series the row comes from.
            for(int i = 0; i < mergedData.numEntries; i++)
            {
                inputJ                              =   matrixOfIndex.data[i];
                newJ                                =   matrixOfIndex.data[i+DimX];

                // Merge relies on one-row ROIs on both the target and the source so that Copy,
                // applied to every column, moves just this row.
                mergedData.SetROI(i, 1);

                if(newJ == 0)
                {
                    inputData.SetROI(inputJ, 1);    

                    mergedData.Copy(ref inputData);
                }
                else
                if(newJ == 1)
                {
                    intradayData.SetROI(inputJ, 1);
                    mergedData.Copy(ref intradayData);
                }
            }

            // Reallocation must wait until step 2 has read every row of this series, because
            // Create replaces its column matrices.
            Create(mergedData.NumEntries);

            // The ROI on mergedData is cleared first so that the whole merged series is copied
            // into the new columns.
            mergedData.ClearROI();
            Copy(ref mergedData);

            // Clear Roi
            intradayData.ClearROI();

            return  true;
        }

        private bool Overwrite(ref IntradayData  intradayData)  {   return  true;   }
        #endregion

        #region Public Methods
        /// <summary>
        /// Copies each column from intradayData into the matching column of this series through the
        /// matrix Copy; Merge sets one-row ROIs on both sides before calling it.
        /// </summary>
        public  bool            Copy(ref IntradayData   intradayData)
        {
            date.Copy(      ref intradayData.date);
            time.Copy(      ref intradayData.time);
            open.Copy(      ref intradayData.open);
            high.Copy(      ref intradayData.high);
            low.Copy(       ref intradayData.low);
            close.Copy(     ref intradayData.close);
            volume.Copy(    ref intradayData.volume);

            return  true;
        }

        /// <summary>
        /// Applies the same window to all seven columns so row positions stay aligned across them;
        /// ClearROI removes it before whole-series operations.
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

            return  true;
        }

        public  bool            ClearROI()
        {
            open.ClearROI();
            time.ClearROI();
            low.ClearROI();
            high.ClearROI();
            close.ClearROI();
            date.ClearROI();
            volume.ClearROI();

            return  true;
        }
        #endregion

        #endregion
    }
}

using System;

namespace StockData
{
    public partial class IntradayData
    {
        /// <summary>
        /// The rows in the folder's format.
        /// </summary>
        private string[] NonStandardFormat(string compressedSettings, string symbol)
        {
            return FormatData.FormatRows(compressedSettings, symbol, "I", 0, date, time,
                open, high, low, close, volume);
        }
    }
}

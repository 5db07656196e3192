using System;

namespace DataIO
{
	public class GlobalTime
	{
		public GlobalTime()
		{
		}
		public static DateTime LocalUCTTime()
		{
			return TimeZone.CurrentTimeZone.ToUniversalTime(DateTime.Now);
		}
		public static string LocalUCTTimeFormatted()
		{
			return LocalUCTTime().ToString("dd/MM/yyyy HH:mm:ss");
		}
		public static DateTime NewYorkTime()
		{
			TimeZone localZone = TimeZone.CurrentTimeZone;
			DateTime localTimeNow = DateTime.Now;
			DateTime universalTime = localZone.ToUniversalTime( localTimeNow );
			TimeSpan differenceFromNewYork = new TimeSpan(-5, 0, 0);
			DateTime newYorkTime = universalTime.Add(differenceFromNewYork);
			// New York keeps daylight saving time, one hour later, from 2 a.m. on the second Sunday
			// of March to 2 a.m. on the first Sunday of November.
			DateTime dstStart = new DateTime(newYorkTime.Year, 3, 8, 2, 0, 0);
			DateTime dstEnd = new DateTime(newYorkTime.Year, 11, 1, 1, 0, 0);
			dstStart = dstStart.AddDays((7 - (int)dstStart.DayOfWeek) % 7);
			dstEnd = dstEnd.AddDays((7 - (int)dstEnd.DayOfWeek) % 7);
			if(newYorkTime >= dstStart && newYorkTime < dstEnd)
				newYorkTime = newYorkTime.AddHours(1);
			return newYorkTime;
		}
		// plusMinusHours indicates how much earlier or later the app wants to start/stop 
		// pulling from the market
		public static bool MarketsOpen(int plusMinusHours)
		{
			TimeSpan stopTime = new TimeSpan(16+plusMinusHours, 00, 00);
			TimeSpan startTime = new TimeSpan(9-plusMinusHours, 30, 00);
			DateTime newYorkTime = NewYorkTime();
			if(newYorkTime.DayOfWeek == DayOfWeek.Saturday || newYorkTime.DayOfWeek == DayOfWeek.Sunday)
				return false;
			if(newYorkTime.TimeOfDay <= stopTime && newYorkTime.TimeOfDay >= startTime)
				return true;
			return false;
		}

	}
}

using System;

namespace Framework.Utils
{
	/// <summary>
	/// 時間関連のUtilクラス
	/// </summary>
	public static class DateUtil
	{
		public static readonly string UNIX_EPOCH_STR = "1970-01-01 00:00:00";
		public static readonly DateTime UNIX_EPOCH =
			new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Derived sizes: DAY_SECOND is 86400, WEEK_SECOND is 604800 and WEEK_MILLISECOND is
		/// 604,800,000.
		/// </summary>
		public static readonly int MINUTE_SECOND = (60);
		public static readonly int HOUR_SECOND = (60 * MINUTE_SECOND);
		public static readonly int DAY_SECOND = (24 * HOUR_SECOND);
		public static readonly int WEEK_SECOND = (7 * DAY_SECOND);
		public static readonly int YEAR_SECOND = (365 * DAY_SECOND);

		public static readonly int SECOND_MILLISECOND = 1000;
		public static readonly int MINUTE_MILLISECOND = (MINUTE_SECOND * SECOND_MILLISECOND);
		public static readonly int HOUR_MILLISECOND = (HOUR_SECOND * SECOND_MILLISECOND);
		public static readonly int DAY_MILLISECOND = (DAY_SECOND * SECOND_MILLISECOND);
		public static readonly int WEEK_MILLISECOND = (WEEK_SECOND * SECOND_MILLISECOND);
		public static readonly long YEAR_MILLISECOND = ((long)YEAR_SECOND * SECOND_MILLISECOND);

        /// <summary>
        /// UNIX時間のデフォルトの値を取得する。
        /// </summary>
        /// <returns>UNIX時間のデフォルトの値</returns>
        public static DateTime GetDefaultUnixEpoch()
        {
            // Same value as UNIX_EPOCH, rebuilt from its fields with Utc kind.
            return new DateTime(
                UNIX_EPOCH.Year, UNIX_EPOCH.Month, UNIX_EPOCH.Day,
                UNIX_EPOCH.Hour, UNIX_EPOCH.Minute, UNIX_EPOCH.Second, DateTimeKind.Utc);
        }

		/// <summary>
		/// DateTime型の日付をUNIX時間に変換する。
		/// </summary>
		/// <param name="date">変換するDateTime型の日付</param>
		/// <returns>UNIX時間</returns>
        public static long DateTimeToUnixTime(DateTime date)
        {
            // ToUniversalTime treats a date of Unspecified kind as local time.
            date = date.ToUniversalTime();
            // Fractions of a second are cut toward zero, so 1.9 seconds after the epoch gives 1.
            return (long)date.Subtract(UNIX_EPOCH).TotalSeconds;
        }

		/// <summary>
		/// UNIX時間の変数をDateTime型に変換する。
		/// </summary>
		/// <param name="unixTime">変換するUNIX時間</param>
		/// <returns>DateTime型の日付</returns>
		public static DateTime UnixTimeToDateTime(long unixTime)
		{
            // The result is UTC. 86400 gives one day after the epoch, and negative values give
            // times before it.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dt = dt.AddSeconds(unixTime);
            return dt;
		}

		/// <summary>
		/// 日付を指定したフォーマットの文字列に変更する。
		/// </summary>
		/// <param name="date">対象のDateTime型の日付。</param>
		/// <param name="format">日付のフォーマット。(デフォルト:yyyy-MM-dd HH:mm:ss)</param>
		/// <returns>指定したフォーマットの日付文字列</returns>
		public static string DateTimeToDateString(this DateTime date, string format = "yyyy-MM-dd HH:mm:ss")
		{
			// Formats with the current culture.
			return date.ToString(format);
		}

		/// <summary>
		/// 文字列をDateTime型に変換する。
		/// </summary>
		/// <param name="str">変換する文字列。(フォーマットは yyyy-MM-dd HH:mm:ss)</param>
		/// <returns>DateTime型</returns>
		public static DateTime DateStringToDateTime(string str)
		{
			// Uses the current culture and throws FormatException unless the text matches the
			// pattern exactly.
			return DateTime.ParseExact(str, "yyyy-MM-dd HH:mm:ss", null);
		}

		/// <summary>
		/// 指定した2つの日付の差を取得する。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <param name="ignoreTime">時間を無視するか</param>
		/// <returns>日付の差(秒)</returns>
		public static double GetDiffSeconds(DateTime src, DateTime dst, bool ignoreTime = false)
		{
			TimeSpan span;
			if (ignoreTime)
			{
				// Only calendar dates count, so 23:00 to 01:00 the next day gives 86400 rather
				// than 7200.
				span = dst.Date - src.Date;
			}
			else
			{
				span = dst - src;
			}
			// Positive when dst is later than src.
			return span.TotalSeconds;
		}

		/// <summary>
		/// 指定した2つの日付の差を取得する。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <param name="ignoreTime">時間を無視するか</param>
		/// <returns>日付の差(分)</returns>
		public static double GetDiffMinute(DateTime src, DateTime dst, bool ignoreTime = false)
		{
			return GetDiffSeconds(src, dst, ignoreTime) / MINUTE_SECOND;
		}

		/// <summary>
		/// 指定した2つの日付の差を取得する。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <param name="ignoreTime">時間を無視するか</param>
		/// <returns>日付の差(時)</returns>
		public static double GetDiffHour(DateTime src, DateTime dst, bool ignoreTime = false)
		{
			return GetDiffSeconds(src, dst, ignoreTime) / HOUR_SECOND;
		}

		/// <summary>
		/// 指定した2つの日付の差を取得する。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <param name="ignoreTime">時間を無視するか</param>
		/// <returns>日付の差(日)</returns>
		public static int GetDiffDay(DateTime src, DateTime dst, bool ignoreTime = false)
		{
			// The cast truncates toward zero, so 1.5 days gives 1 and -1.5 gives -1.
			return (int)(GetDiffSeconds(src, dst, ignoreTime) / DAY_SECOND);
		}

		/// <summary>
		/// 指定した2つの日付の比較を行う。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <returns>0: 等しい -1: 開始日が終了日より前 1: 開始日が終了日より後</returns>
		public static int Compare(DateTime src, DateTime dst)
		{
			// Compares ticks only; Kind is not taken into account.
			return DateTime.Compare(src, dst);
		}

		/// <summary>
		/// 指定した2つの日付の比較を行う((ただし、時刻は無視する))。
		/// </summary>
		/// <param name="src">日付(開始)</param>
		/// <param name="dst">日付(終了)</param>
		/// <returns>0: 等しい -1: 開始日が終了日より前 1: 開始日が終了日より後</returns>
		public static int CompareWithIgnoreTime(DateTime src, DateTime dst)
		{
			int srcYear = src.Year;
			int srcMonth = src.Month;
			int srcDay = src.Day;
			int dstYear = dst.Year;
			int dstMonth = dst.Month;
			int dstDay = dst.Day;

			// Orders by year, then month, then day, and ignores the time of day.
			if (srcYear == dstYear && srcMonth == dstMonth && srcDay == dstDay)
			{
				return 0;
			}
			else if (srcYear < dstYear ||
				(srcYear <= dstYear && srcMonth < dstMonth) ||
				(srcYear <= dstYear && srcMonth <= dstMonth && srcDay < dstDay))
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// dstがstart、endの期間内にあたるか。
		/// </summary>
		/// <param name="start">開始日</param>
		/// <param name="end">終了日</param>
		/// <param name="dst">対象日</param>
		public static bool IsWithinPeriod(DateTime start, DateTime end, DateTime dst)
		{
			// Both bounds are exclusive, so a dst equal to start or end gives false.
			return Compare(start, dst) == -1 && Compare(dst, end) == -1;
		}
	}
}

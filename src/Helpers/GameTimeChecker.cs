/*
 * Decides whether a given moment, or the local clock when none is passed, falls inside one of
 * three recurring event windows. Each check filters on weekday first, then tests the time of day
 * against windows that include the start and exclude the end.
 */
namespace ClassLibraryShared.Helpers
{
    public static class GameTimeChecker
    {
        /// <summary>
        /// Each start opens a 30-minute window; the 23:30 one ends at 24:00, which TimeOfDay never
        /// reaches, so it runs to the day's last tick.
        /// </summary>
        private static readonly TimeSpan[] CaiWeiStartTimes =
        [
            new(00, 30, 0), // 今日 00:30
            new(09, 30, 0),
            new(12, 30, 0),
            new(14, 30, 0),
            new(16, 30, 0),
            new(18, 30, 0),
            new(21, 30, 0),
            new(23, 30, 0)
        ];

        /// <summary>
        /// Windows count only on these days; 00:30 on a Wednesday is outside because the day check
        /// runs first.
        /// </summary>
        private static readonly DayOfWeek[] CaiWeiActiveDays =
         [
             DayOfWeek.Tuesday,
             DayOfWeek.Thursday,
             DayOfWeek.Saturday
         ];

        /// <summary>
        /// 判斷目前是否是【采薇】活動時間
        /// </summary>
        /// <param name="nowOverride">
        /// 可選：測試用指定時間，如 new DateTime(2025, 4, 10, 9, 30, 0)
        /// </param>
        public static bool IsNowIn采薇Time(DateTime? nowOverride = null)
        {
            // DateTime.Now is local time, so results follow the machine's time zone.
            var now = nowOverride ?? DateTime.Now;

            // 判斷是否是活動日
            if (!Array.Exists(CaiWeiActiveDays, day => day == now.DayOfWeek))
                return false;

            var timeOfDay = now.TimeOfDay;

            // 比對是否落在可領取時間區間（30 分鐘）
            foreach (var start in CaiWeiStartTimes)
            {
                var end = start.Add(TimeSpan.FromMinutes(30));
                if (timeOfDay >= start && timeOfDay < end)
                    return true;
            }

            return false;
        }

        public static bool IsNowIn關寧校廠Time(DateTime? nowOverride = null)
        {
            var now = nowOverride ?? DateTime.Now;
            var day = now.DayOfWeek;

            // 活動時間本身
            var time = now.TimeOfDay;

            // Two one-hour windows, 12:00 to 13:00 and 20:00 to 21:00; 13:00 itself is already
            // outside.
            bool isInEventTime =
                (time >= new TimeSpan(12, 0, 0) && time < new TimeSpan(13, 0, 0)) ||
                (time >= new TimeSpan(20, 0, 0) && time < new TimeSpan(21, 0, 0));

            // 判斷是否為關寧場開啟之日（週二、週四休場）
            return day != DayOfWeek.Tuesday && day != DayOfWeek.Thursday && isInEventTime;
        }

        /// <summary>
        /// Same shape as the 采薇 check, with four 30-minute windows on Monday and Friday: 14:59:59
        /// matches and 15:00 does not.
        /// </summary>
        public static bool IsNowIn吉星高照Time(DateTime? nowOverride = null)
        {
            var now = nowOverride ?? DateTime.Now;

            // 判斷是否為週一或週五
            if (!Array.Exists([DayOfWeek.Monday, DayOfWeek.Friday], d => d == now.DayOfWeek))
                return false;

            // 判斷是否為活動時間
            TimeSpan[] timePeriods =
            [
                new(10, 30, 0),
                new(14, 30, 0),
                new(18, 30, 0),
                new(22, 30, 0)
            ];

            var currentTime = now.TimeOfDay;
            foreach (var startTime in timePeriods)
            {
                var endTime = startTime.Add(TimeSpan.FromMinutes(30));
                if (currentTime >= startTime && currentTime < endTime)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

namespace ezZip.Util
{
    public static class DateUtil
    {
        /// <summary>
        ///     필터 까지 포함한 마지막 일자 계산
        /// </summary>
        /// <param name="endDateTime"></param>
        /// <returns></returns>
        public static DateTime GetFilterEndDate(DateTime endDateTime)
        {
            var endDate = endDateTime.Date;

            return endDate.AddDays(1).AddTicks(-1);
        }
    }
}

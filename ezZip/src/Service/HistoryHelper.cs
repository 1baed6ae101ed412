using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Utils;

namespace ezZip.Service
{
    /// <summary>
    /// The job records, kept in one file while the KeepSaveHistory setting is on.
    /// </summary>
    public static class HistoryHelper
    {
        private static readonly object _lock = new();

        public static List<BaseHistoryModel> GetHistories()
        {
            lock (_lock)
            {
                return JsonUtil.GetData<List<BaseHistoryModel>>(EachLocalPaths.HistoryPath);
            }
        }

        /// <summary>
        /// The records of one kind, or of every kind for All, newest first.
        /// </summary>
        public static List<BaseHistoryModel> GetHistories(HistoryTypeEnum filter)
        {
            return GetHistories().Where(i => filter == HistoryTypeEnum.All || i.HistoryType == filter).OrderByDescending(i => i.EventTime).ToList();
        }

        public static void SaveHistory(BaseHistoryModel history)
        {
            if (!SettingHelper.GetSetting().KeepSaveHistory)
            {
                return;
            }

            lock (_lock)
            {
                var histories = JsonUtil.GetData<List<BaseHistoryModel>>(EachLocalPaths.HistoryPath);
                histories.Add(history);
                JsonUtil.SaveData(EachLocalPaths.HistoryPath, histories);
            }
        }
    }
}

/*
 * Lists the log files reported by the platform log service, loading them once at construction and
 * again whenever GetLogList is called. Unlike the other view models here, both setters raise
 * change notification on every assignment, even when the value is unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo
{
    public class LogVM : BaseViewModel
    {
        private ObservableCollection<LogList> getLogItems = new ObservableCollection<LogList>();

        private bool isSendLog;
        public bool IsSendLog
        {
            get
            {
                return isSendLog;
            }
            set
            {
                isSendLog = value;
                OnPropertyChanged("IsSendLog");
            }
        }

        public ObservableCollection<LogList> GetLogItems
        {
            get
            {
                return getLogItems;
            }
            set
            {
                getLogItems = value;
                OnPropertyChanged("GetLogItems");
            }
        }

        public LogVM()
        {
            GetLogList();
        }
        /// <summary>
        /// A null result from the log service leaves the current collection in place, which starts
        /// out empty.
        /// </summary>
        public void GetLogList()
        {
            List<LogList> slist = DependencyService.Get<IJalveToLogService>().GetLogFiles();
            if (slist != null)
            {
                GetLogItems = slist.ToObservableCollection();
            }
        }
    }
}

/*
 * View model of a web download's progress panel: the message, the error text and the byte counts
 * that the panel's bar binds to. The downloader's progress handler fills the counts; a total of 0
 * means the size is not known yet.
 */
using Kies.MVVM;

namespace Kies.Popup
{
    public class WebDownLoaingPopupVM : ViewModelBase
    {
        private string _DownLoadingProgressMessage = "";
        private string _DownLoadingErrMessage = "";
        private long _BytesReceived;
        private long _TotalBytesToReceive;

        public string DownLoadingProgressMessage
        {
            get { return _DownLoadingProgressMessage; }
            set
            {
                _DownLoadingProgressMessage = value;
                OnPropertyChanged("DownLoadingProgressMessage");
            }
        }

        public string DownLoadingErrMessage
        {
            get { return _DownLoadingErrMessage; }
            set
            {
                _DownLoadingErrMessage = value;
                OnPropertyChanged("DownLoadingErrMessage");
            }
        }

        public long BytesReceived
        {
            get { return _BytesReceived; }
            set
            {
                _BytesReceived = value;
                OnPropertyChanged("BytesReceived");
            }
        }

        public long TotalBytesToReceive
        {
            get { return _TotalBytesToReceive; }
            set
            {
                _TotalBytesToReceive = value;
                OnPropertyChanged("TotalBytesToReceive");
            }
        }

        /// <summary>
        /// Clears the texts and the counts before a new download starts, so the next progress
        /// report sets the total again.
        /// </summary>
        public void Reset()
        {
            DownLoadingProgressMessage = "";
            DownLoadingErrMessage = "";
            BytesReceived = 0;
            TotalBytesToReceive = 0;
        }
    }
}

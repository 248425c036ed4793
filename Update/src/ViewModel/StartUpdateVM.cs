/*
 * Holds the four values the update window shows: a message, version text, process text and a
 * progress number. PropertyChanged is raised only when one of them actually changes. Every setter
 * goes through SetProperty, which compares old and new values with the default equality comparer
 * and only then stores the value and notifies.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PriviligeUpdateAPP.ViewModel
{
    /// <summary>
    /// StartUpdate窗口绑定的视图模型，每个属性变化时通知界面
    /// </summary>
    public class StartUpdateVM : INotifyPropertyChanged
    {
        private string information;

        private string versionInfo;

        private string processInfo;

        /// <summary>
        /// Progress shown by the bar; no range is enforced here.
        /// </summary>
        private int progressBarValue;

        public string Information
        {
            get
            {
                return this.information;
            }

            set
            {
                // The name string must match the property exactly, or bound controls will not
                // refresh.
                SetProperty(ref information, value, "Information");
            }
        }

        public string VersionInfo
        {
            get
            {
                return this.versionInfo;
            }

            set
            {
                SetProperty(ref versionInfo, value, "VersionInfo");
            }
        }

        public string ProcessInfo
        {
            get
            {
                return this.processInfo;
            }

            set
            {
                SetProperty(ref processInfo, value, "ProcessInfo");
            }
        }

        public int ProgressBarValue
        {
            get
            {
                return this.progressBarValue;
            }

            set
            {
                SetProperty(ref progressBarValue, value, "ProgressBarValue");
            }
        }

        /// <summary>
        /// Equal values are a no-op: setting ProgressBarValue to 40 twice stores it once and raises
        /// one event.
        /// </summary>
        protected void SetProperty<T>(ref T item, T value, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(item, value))
            {
                item = value;
                RaisePropertyChanged(propertyName);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void RaisePropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

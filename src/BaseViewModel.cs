/*
 * Base for view models, providing property-change notification, a busy indicator, connectivity and
 * main-view flags, a title, and a Destroy hook. OperationInProgress is a counter behind a bool, so
 * overlapping operations can each mark start and end. The setters of OperationInProgress, Title
 * and IsBusy raise PropertyChanged on every set, even when nothing changed, while NoInternet and
 * MainView raise it only on a real change.
 */
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JalveTo.Models;

namespace JalveTo
{
    public class BaseViewModel : INotifyPropertyChanged, IDestructible
    {
        public INavigation Navigation;
        int _operationInProgress = 0;
        /// <summary>
        /// Each true adds one and each false subtracts one, never going below zero; the getter is
        /// true while the counter is above zero. For example, true, true, false still reads true,
        /// and one more false reads false.
        /// </summary>
        public bool OperationInProgress
        {
            get { return _operationInProgress > 0; }
            set
            {
                if (value == true)
                    _operationInProgress++;
                else if (_operationInProgress > 0)
                    _operationInProgress--;

                OnPropertyChanged("OperationInProgress");
            }
        }

        bool _nointernet;
        public bool NoInternet
        {
            get { return _nointernet; }
            set
            {
                if (_nointernet != value)
                {
                    _nointernet = value;
                    OnPropertyChanged("NoInternet");
                }
            }
        }

        bool _mainview;
        public bool MainView
        {
            get { return _mainview; }
            set
            {
                if (_mainview != value)
                {
                    _mainview = value;
                    OnPropertyChanged("MainView");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes an explicit name and is virtual, so subclasses can add behaviour.
        /// RaisePropertyChanged below fills in the caller's name automatically.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Properties
        private string title;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Empty by default; subclasses override it to release resources when the view model is
        /// destroyed through IDestructible.
        /// </summary>
        public virtual void Destroy()
        {

        }
    }
}

/*
 * Base for view models. It raises property change notifications by name and holds navigation, page
 * references, a loading flag, the current user and stored push registration data.
 */
using SyviTor.Models;
using SyviTor.Utilities;
using System.ComponentModel;
using Xamarin.Forms;

namespace SyviTor.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public INavigation Navigation { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public Page LastPage;

        public Page CurrentPage;

        private bool isLoading = false;


        public UserData User { get; set; }

        public AuthTokenPostRequest FireBaseData { get; set; }

        /// <summary>
        /// Does nothing when no handler is subscribed. Names are plain strings, so renaming a
        /// property needs its string updated.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

    }
}

/*
 * Holds one entry for an about-us listing: a name, a designation and an image string. Each one
 * raises PropertyChanged under its own name when set, so bound views refresh. Preserve(AllMembers)
 * keeps every member from being stripped by the Xamarin linker, because bindings reach the members
 * only by reflection.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace Evvilor.Quaterix.Models.About
{
    [Preserve(AllMembers =true)]
    public class AboutUsModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation  

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties  

        string employeeName;
        public string EmployeeName
        {
            get { return employeeName; }
            set
            {
                // The setter raises the event on every assignment, even when the value is
                // unchanged.
                employeeName = value;
                OnPropertyChanged("EmployeeName");
            }
        }

        string designation;
        public string Designation
        {
            get { return designation; }
            set
            {
                designation = value;
                OnPropertyChanged("Designation");
            }
        }

        string image;
        public string Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        #endregion

        #region Methods  

        /// <summary>
        /// When no handler is attached, the null-conditional call does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

/*
 * A node in a law category tree, holding an id, a name, a law count, a list of years, a root flag
 * and a codified-law flag, with its child nodes in ChildLawCategories. IsCodifiedLaw and
 * ChildLawCategories raise PropertyChanged through RaisedOnPropertyChanged; the other properties
 * do not.
 */
using System.Collections.ObjectModel;

namespace Evvilor.Quaterix.Models
{
    public class LawCategory : System.ComponentModel.INotifyPropertyChanged
    {
        private bool isCodifiedLaw;
        public int LawCategoryId { get; set; }

        public string CategoryName { get; set; }

        public bool IsCodifiedLaw
        {
            get
            {
                return isCodifiedLaw;
            }
            set
            {
                // Raises only on an actual change. The ChildLawCategories setter differs: it
                // raises even when the same collection is assigned again.
                if (isCodifiedLaw != value)
                {
                    isCodifiedLaw = value;
                    RaisedOnPropertyChanged("IsCodifiedLaw");
                }
            }
        }

        #region Laws count
        public int LawsCount { get; set; }

        #endregion

        public int[] Years { get; set; }

        public bool IsRoot { get; set; }

        private ObservableCollection<LawCategory> childLawCategories;
        public ObservableCollection<LawCategory> ChildLawCategories
        {
            get
            {
                return childLawCategories;
            }
            set
            {
                this.childLawCategories = value;
                RaisedOnPropertyChanged("ChildLawCategories");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void RaisedOnPropertyChanged(string _PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(_PropertyName));
            }
        }
    }
}

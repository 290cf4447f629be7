/*
 * A node in a judgment category tree, holding an id, a name, a judgment count and a root flag,
 * with its child nodes in ChildJudgmentCategories. Only replacing that collection raises
 * PropertyChanged here; adds and removes inside it are reported by the ObservableCollection
 * itself.
 */
using System.Collections.ObjectModel;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Models
{
    public class JudgmentCategory : System.ComponentModel.INotifyPropertyChanged
    {
        public int JudgmentCategoryId { get; set; }

        public string CategoryName { get; set; }

        public int JudgmentsCount { get; set; }

        public bool IsRoot { get; set; }

        private ObservableCollection<JudgmentCategory> childJudgmentCategories;
        public ObservableCollection<JudgmentCategory> ChildJudgmentCategories
        {
            get
            {
                return childJudgmentCategories;
            }
            set
            {
                this.childJudgmentCategories = value;
                RaisedOnPropertyChanged("ChildJudgmentCategories");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when a handler is attached; within this class, only the
        /// ChildJudgmentCategories setter calls it.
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

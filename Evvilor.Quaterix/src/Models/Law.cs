/*
 * Describes one law: its number, title, tags, category, year, hierarchy and detail type, LawDetail
 * entries, reading statistics and introduction text. Only IsBookmarked raises PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Evvilor.Quaterix.Models
{
    public class Law : INotifyPropertyChanged
    {
        private bool isBookmarked;

        public int LawId { get; set; }

        public string LawNo { get; set; }

        public string Title { get; set; }

        public string AdditionalInformation { get; set; }

        public List<LawTag> Tags { get; set; }

        public int? CategoryId { get; set; }

        public LawCategory Category { get; set; }

        /// <summary>
        /// Builds a new one-element list on every read, so changes to the returned list never reach
        /// the law. When Category is null, the list still holds one element, a null.
        /// </summary>
        public virtual List<LawCategory> Categories
        {
            get
            {
                return (new List<LawCategory>() { Category });
            }
        }

        public int Year { get; set; }

        public bool IsCodifiedLaw { get; set; }

        public HierarchyType HierarchyType { get; set; }

        public ICollection<LawDetail> LawDetails { set; get; }

        public LawDetailType LawDetailType { get; set; }

        /// <summary>
        /// Formats as the number, " - ", then the title; LawNo "12" with Title "Civil Code" gives
        /// "12 - Civil Code".
        /// </summary>
        public override string ToString()
        {
            return LawNo + " - " + Title;
        }

        #region Properties from ResultProjection

        public int MinutesToRead { get; set; }

        public int ViewsCount { get; set; }
        #endregion

        #region Introduction
        public string Introduction { get; set; }
        #endregion
        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBookmarked
        {
            get
            {
                return this.isBookmarked;
            }
            set
            {
                this.isBookmarked = value;
                // Raises the event on every assignment, even when the value is unchanged.
                this.NotifyPropertyChanged(nameof(IsBookmarked));
            }
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name when the argument is omitted; with no
        /// subscriber, nothing is raised.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

/*
 * Describes one judgment: its file number, date, volume and category links, justices and parties,
 * page, reading statistics and JudgmentDetail entries. ShortDescription is rewritten by three
 * regex passes on assignment, so the stored text differs from the text that was set. Only
 * IsBookmarked raises PropertyChanged; the other properties are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Evvilor.Quaterix.Models
{
    public class Judgment : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Matches only runs of two or more space characters, so tabs and the newlines added by the
        /// first pass survive the collapse.
        /// </summary>
        private static readonly Regex multipleWhiteSpaceRegex = new Regex("[ ]{2,}", RegexOptions.None);
        /// <summary>
        /// The match is greedy and stays on one line because the dot excludes newline. On each line
        /// it therefore matches only the last hyphen-plus-spaces that has at least three characters
        /// before it.
        /// </summary>
        private static readonly Regex multilineShortDescriptionRegex = new Regex("(.{3,})-[ ]+", RegexOptions.None);
        /// <summary>
        /// Matches an opening tip tag whose title and content are empty or only spaces, or any
        /// closing {/tip}; a tip with text in it keeps its opening tag.
        /// </summary>
        private static readonly Regex tipRegex = new Regex("{tip[ ]+title=[ ]*\"[ ]*\"[ ]+content=[ ]*\"[ ]*\"}|\\{/tip\\}", RegexOptions.None);

        private string _shortDescription;
        private bool isBookmarked;

        public int JudgmentId { get; set; }

        public string CassationFileNo { get; set; }

        public string JudgmentDate { get; set; }

        public int VolumeId { get; set; }

        public JudgmentVolume Volume { get; set; }

        public int JudgmentCategoryId { get; set; }

        public JudgmentCategory JudgmentCategory { get; set; }

        public string[] Justices { get; set; }

        public string[] Applicants { get; set; }

        public string[] Respondants { get; set; }

        public string ShortApplicantVsRespondant { get; set; }

        public string ShortDescription
        {
            get
            {
                return _shortDescription;
            }
            set
            {
                // The passes run as line break, then tip removal, then space collapse. For
                // example, "abc- def-  ghi" becomes "abc- def", a newline, and "- ghi". A null
                // value makes the first Replace throw ArgumentNullException.
                _shortDescription = multipleWhiteSpaceRegex.Replace(tipRegex.Replace(multilineShortDescriptionRegex.Replace(value, "$1" + Environment.NewLine + "- "), string.Empty), " ");
            }
        }

        public int PageNo { get; set; }

        public override string ToString()
        {
            return CassationFileNo + " - " + ShortDescription;
        }

        #region Properties from ResultProjection

        public int MinutesToRead { get; set; }

        public int ViewsCount { get; set; }
        #endregion

        public ICollection<JudgmentDetail> JudgmentDetails { set; get; }
        #region Notify

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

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
        /// CallerMemberName fills in the caller's name when the argument is omitted.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

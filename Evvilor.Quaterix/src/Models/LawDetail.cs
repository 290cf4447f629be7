/*
 * One entry of a law's content, tied to its law by LawId and optionally to a parent entry by
 * ParentLawDetailId alone, with no parent object. It is ordered by DisplayOrder and carries type
 * and state values.
 */
using System.ComponentModel;

namespace Evvilor.Quaterix.Models
{
    public class LawDetail
    {
        public int LawDetailId { get; set; }

        public int LawId { get; set; }

        public string OrderNo { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string AdditionalInformation { get; set; }

        public int? ParentLawDetailId { get; set; }

        public int DisplayOrder { get; set; }

        public LawDetailType LawDetailType { get; set; }

        public LawDetailState LawDetailState { get; set; }

        #region Localized

        /// <summary>
        /// Joins OrderNo, Title and Description by the same rule as JudgmentDetail, leaving
        /// AdditionalInformation out. OrderNo "3" with an empty Title and Description "Scope" gives
        /// "3. : Scope".
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                string displayTitle = string.Empty;

                if (!string.IsNullOrEmpty(OrderNo))
                {
                    displayTitle += OrderNo + ". ";
                }

                if (!string.IsNullOrEmpty(Title))
                {
                    displayTitle += Title;
                }

                if (!string.IsNullOrEmpty(Description))
                {
                    displayTitle += (": " + Description);
                }

                return displayTitle;
            }
        }
        #endregion
    }
}

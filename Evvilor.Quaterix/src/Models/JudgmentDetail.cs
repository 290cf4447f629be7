/*
 * One entry of a judgment's content, tied to its judgment by JudgmentId and optionally to a parent
 * entry, both by id and by object. It is ordered by DisplayOrder and typed by JudgmentDetailType.
 */
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Models
{
    public class JudgmentDetail
    {
        public int JudgmentDetailId { get; set; }

        public int JudgmentId { get; set; }

        public string OrderNo { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int? ParentJudgmentDetailId { get; set; }

        public JudgmentDetail ParentJudgmentDetail { get; set; }

        public int DisplayOrder { get; set; }

        public JudgmentDetailType JudgmentDetailType { get; set; }

        #region Localized

        /// <summary>
        /// Joins the non-empty parts in a fixed order. OrderNo "2", Title "Facts" and Description
        /// "x" give "2. Facts: x". Description alone gives ": x", and all empty gives "".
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

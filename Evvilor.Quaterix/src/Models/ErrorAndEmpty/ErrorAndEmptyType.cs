/*
 * Enumerates the error and empty-list cases: no connection, a failure, missing items, results or
 * bookmarks, and search prompts.
 */
namespace Evvilor.Quaterix.Models.ErrorAndEmpty
{
    public enum ErrorAndEmptyType
    {
        NoInternetConnection,
        NoLawItem,
        NoJudgmentItem,
        SomethingWentWrong,
        NoLawResults,
        NoJudgementResults,
        NoLawBookmarks,
        NoJudgmentBookmarks,
        SearchLaws,
        SearchJudgments
    }
}

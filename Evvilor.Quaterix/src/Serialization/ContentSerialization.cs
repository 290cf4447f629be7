namespace Evvilor.Quaterix.Serialization
{
    /// <summary>
    /// The bodies that IDetailService and IIndexService receive and cache; the app reads no member
    /// of them.
    /// </summary>
    public class LawDetailContentSerialization
    {
    }

    public class ArticleDetailContentSerialization
    {
    }

    public class JudgmentDetailContentSerialization
    {
    }

    public class IndexPageSerialization
    {
    }
}

/*
 * Pairs a numeric id with a name prefix string.
 */
namespace Evvilor.Quaterix.Models
{
    public class NamePrefix
    {
        public int NamePrefixId { get; set; }

        public string Prefix { get; set; }

    }
}

/*
 * Links a Law to a Tag by their ids, with navigation properties for both.
 */
namespace Evvilor.Quaterix.Models
{
    public class LawTag
    {
        public int LawId { get; set; }

        public Law Law { get; set; }

        public int TagId { get; set; }

        public Tag Tag { get; set; }
    }
}

/*
 * Pairs a tag's numeric id with its name.
 */
namespace Evvilor.Quaterix.Models
{
    public class Tag
    {
        public int TagId { get; set; }

        public string TagName { get; set; }
    }
}

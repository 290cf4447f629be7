/*
 * Byte-backed law hierarchy kinds; Proclamation is 0, Regulation is 1.
 */
namespace Evvilor.Quaterix.Models
{
    public enum HierarchyType : byte
    {
        Proclamation,
        Regulation
    }
}

/*
 * Enumerates a law detail's states: active, repealed or revised.
 */
namespace Evvilor.Quaterix.Models
{
    public enum LawDetailState
    {
        Active,
        Repealed,
        Revised,
    }
}

/*
 * Flags enum with one bit each; Book | Article equals 9.
 */
using System;

namespace Evvilor.Quaterix.Models
{
    [Flags]
    public enum LawDetailType
    {
        Book = 1,
        Section = 2,
        Chapter = 4,
        Article = 8,
        Detail = 16
    }
}

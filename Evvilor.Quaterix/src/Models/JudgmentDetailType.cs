/*
 * Flags enum with one distinct bit each; Heading | Seal equals 9.
 */
using System;

namespace Evvilor.Quaterix.Models
{
    [Flags]
    public enum JudgmentDetailType
    {
        Heading = 1,
        Detail = 2,
        ClosingDetail = 4,
        Seal = 8,
    }
}

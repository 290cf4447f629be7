/*
 * Pairs a judgment volume's numeric id with its name.
 */
namespace Evvilor.Quaterix.Models
{
    public class JudgmentVolume
    {
        public int JudgmentVolumeId { get; set; }

        public string VolumeName { get; set; }


    }
}

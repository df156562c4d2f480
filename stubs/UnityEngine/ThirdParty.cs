// Stand-ins for two third-party Unity packages that 001 uses: DarkTonic.MasterAudio (the calls made;
// no sound is played) and UnityStandardAssets.ImageEffects (EdgeDetection: no effect).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static void PlaySound(string sType)
        {
        }

        public static void PlaySound(string sType, float volumePercentage)
        {
        }

        public static void SetBusVolumeByName(string busName, float newVolume)
        {
        }
    }

    public class SoundGroupAttribute : PropertyAttribute
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class EdgeDetection : MonoBehaviour
    {
    }
}

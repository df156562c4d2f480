using UnityEngine;

namespace Brarator.Unity {
    /// <summary>
    /// The game's own outline effect on a camera; SbConfigManager switches it with the camera effects setting.
    /// Its shader is not part of this build, so it draws nothing.
    /// </summary>
    public class SbEdgeDetection : MonoBehaviour {
    }
}

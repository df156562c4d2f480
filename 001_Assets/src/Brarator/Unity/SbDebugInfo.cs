/*
 * Tracks a rolling frame rate, memory use, and how long the frame rate has stayed below
 * SbConfigManager.TargetFrameRate minus 10. Callers read the last of these through IsBottlenecked.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

namespace Brarator.Unity
{
    public class SbDebugInfo : MonoBehaviour
    {
        private int _fpsFrameCount;
        private float _fpsDeltaTime;
        private float _timeUnderTargetFrameRate;

        public SbDebugInfo()
        {
        }

        public bool IsBottlenecked
        {
            // True once the under-target time, summed in seconds by Update, reaches 90.
            get { return _timeUnderTargetFrameRate >= 90f; }
        }

        public float AverageFps { get; private set; }
        public uint MemoryUsed { get; private set; }
        public uint MemoryTotal { get; private set; }

        public void ResetBottleneckTest()
        {
            _timeUnderTargetFrameRate = 0f;
        }

        private void Update()
        {
            _fpsFrameCount++;
            _fpsDeltaTime += Time.deltaTime;
            if (_fpsDeltaTime > 0.25f)
            {
                // Example: 16 frames over 0.26 s gives about 61.5 fps, and the 0.01 s past the
                // window carries into the next one.
                AverageFps = _fpsFrameCount / _fpsDeltaTime;
                _fpsFrameCount = 0;
                _fpsDeltaTime = _fpsDeltaTime - 0.25f;
            }
            if (Time.frameCount % 180 == 0)
            {
                // Sampled every 180 frames and converted from bytes to MiB.
                MemoryTotal = Profiler.GetTotalReservedMemory() / 1048576u;
                MemoryUsed = Profiler.GetTotalAllocatedMemory() / 1048576u;
            }

            // On mobile the threshold is 30 - 10 = 20 fps. Time below it adds up and time above
            // pays it back; AverageFps starts at 0, so the first window counts as below.
            if (AverageFps < (SbConfigManager.TargetFrameRate - 10))
            {
                _timeUnderTargetFrameRate += Time.deltaTime;
            }
            else if (_timeUnderTargetFrameRate > 0f)
            {
                _timeUnderTargetFrameRate -= Time.deltaTime;
            }
        }
    }
}

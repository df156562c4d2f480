/*
 * Quality section of the client settings. Its defaults come from the platform flags in
 * SbConfigManager, and SbConfigManager.ApplyQualitySettings reads it to configure the scene.
 */
using UnityEngine;

namespace Brarator.Unity
{
    public class QualityConfig
    {
        public QualityConfig()
        {
            Default();
        }

        public SbQualityLevel Value { get; set; }

        public bool BottleneckTriggered { get; set; }

        public bool BatterySaverMode { get; set; }

        public bool Shadows { get; set; }

        public bool CameraEffects { get; set; }

        public bool NoBloodEffects { get; set; }

        public ScreenOrientation Orientation { get; set; }

        public float CanvasScale { get; set; }

        public void Default()
        {
            // On mobile this gives MID quality with shadows and camera effects off; otherwise MAX
            // with both on. Blood effects start off only on iOS.
            Value = SbConfigManager.IS_MOBILE ? SbQualityLevel.MID : SbQualityLevel.MAX;
            Shadows = !SbConfigManager.IS_MOBILE;
            CameraEffects = !SbConfigManager.IS_MOBILE;
            Orientation = ScreenOrientation.LandscapeLeft;
            NoBloodEffects = SbConfigManager.IS_iOS;
            CanvasScale = SbConfigManager.DefaultCanvasScale;
        }
    }
}

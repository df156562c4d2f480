// Stand-in for UnityEngine.Application, Screen, SystemInfo, QualitySettings, Resources, the Android
// Java bridge and Profiling.Profiler (Unity engine): values of this machine and of the player's settings.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXDashboardPlayer = 4,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = EngineLoop.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isEditor => false;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the loop at the end of the current frame.</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>Nothing is drawn, so the screenshot is a blank image of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var texture = new Texture2D(Screen.width, Screen.height);
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };

        public static void SetResolution(int newWidth, int newHeight, bool full)
        {
            width = newWidth;
            height = newHeight;
            fullScreen = full;
        }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceModel => RuntimeInformation.OSArchitecture + " " + RuntimeInformation.FrameworkDescription;

        public static string deviceName => Environment.MachineName;

        public static DeviceType deviceType => DeviceType.Desktop;

        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static string graphicsDeviceName => "Null Device";
    }

    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
        }
    }

    public static class Resources
    {
        /// <summary>Nothing is loaded, so nothing is unloaded; the operation completes on the next frame.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            EngineLoop.Post(operation.Complete);
            return operation;
        }
    }

    /// <summary>Java classes exist only on Android: off Android, as in Unity, making one fails.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject " + className + ": Java classes exist only on Android, not on " + Application.platform + ".");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));

        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, Environment.WorkingSet);
    }
}

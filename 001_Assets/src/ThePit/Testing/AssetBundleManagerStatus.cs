/*
 * A MonoBehaviour holding a ConsoleLog field and a public bundle-name dump entry point.
 */
using UnityEngine;
using Brarator.Unity;

namespace ThePit.Testing
{
    public class AssetBundleManagerStatus : MonoBehaviour
    {
        public ConsoleLog console;

        public void DumpDownloadedBundleNames()
        {
        }
    }
}

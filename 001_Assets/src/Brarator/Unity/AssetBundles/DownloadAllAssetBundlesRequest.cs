using System.Collections.Generic;
using System.Linq;
using Brarator.Unity.SbWww;
using UnityEngine;

namespace Brarator.Unity.AssetBundles
{
    /// <summary>
    /// Follows the download jobs of every mandatory bundle of the manifest.
    /// </summary>
    public class DownloadAllAssetBundlesRequest
    {
        private readonly List<ISbWwwDownloadJobHandle<AssetBundle>> _jobs = new List<ISbWwwDownloadJobHandle<AssetBundle>>();

        public DownloadAllAssetBundlesRequest() { }

        // Every download has finished, well or not
        public bool isDone { get { return _jobs.All(j => j.isDone || j.isError); } }

        // Every bundle is there
        public bool isPlayable { get { return _jobs.All(j => j.isDone); } }

        public float progress { get { return _jobs.Count == 0 ? 1f : _jobs.Count(j => j.isDone) / (float)_jobs.Count; } }

        public void AddDownloadJob(ISbWwwDownloadJobHandle<AssetBundle> job)
        {
            _jobs.Add(job);
        }
    }
}

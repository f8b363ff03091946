/*
 * Declares callback delegates for download progress, download completion and asynchronous
 * operation progress.
 */
using UnityEngine;

namespace AssetBundles {
    public delegate void OnDownloadingProgressEvent(string name, float value);
    public delegate void OnDownloadingFinishedEvent(string name, bool status);
    public delegate void OnAnyAsyncOperationEvent(float value);
}

/*
 * Reports the first exception logged in the running app to a remote log collector. Awake hooks
 * Unity's log callback, and the handler ignores every message that is not an exception. On the
 * first exception it unhooks itself, builds a form of device, graphics and app details plus the
 * message and stack trace, and posts it from a coroutine on this object. Later exceptions go
 * unreported because the handler is no longer subscribed.
 */
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
    public class LogRouter : BaseObj
    {
        private void Awake()
        {
            // Subscribing in Awake catches exceptions from other objects' Start and later code;
            // nothing unsubscribes unless an exception arrives.
            Application.logMessageReceived += OnHandleException;
        }

        /// <summary>
        /// Matches Application.LogCallback: condition is the logged message, stackTrace its trace
        /// and type its severity.
        /// </summary>
        private void OnHandleException(string condition, string stackTrace, LogType type)
        {
            // Errors, warnings, asserts and plain logs are skipped; only LogType.Exception leads
            // to a report.
            if (type != LogType.Exception)
                return;

            // Unsubscribing before building the form gives at most one report per subscription, so
            // a burst of repeated exceptions sends a single request, and an exception raised while
            // reporting cannot re-enter this handler.
            Application.logMessageReceived -= OnHandleException;

            WWWForm form = new WWWForm();
            form.AddField("platform", Application.platform.ToString());
            form.AddField("deviceModel", SystemInfo.deviceModel);
            form.AddField("deviceName", SystemInfo.deviceName);
            form.AddField("deviceType", SystemInfo.deviceType.ToString());
            form.AddField("graphicsDeviceID", SystemInfo.graphicsDeviceID);
            form.AddField("graphicsDeviceName", SystemInfo.graphicsDeviceName);
            form.AddField("graphicsDeviceType", SystemInfo.graphicsDeviceType.ToString());
            form.AddField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
            form.AddField("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID);
            form.AddField("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
            form.AddField("graphicsMemorySize", SystemInfo.graphicsMemorySize);
            form.AddField("graphicsMultiThreaded", SystemInfo.graphicsMultiThreaded.ToString());
            form.AddField("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
            form.AddField("maxTextureSize", SystemInfo.maxTextureSize);
            form.AddField("npotSupport", SystemInfo.npotSupport.ToString());
            form.AddField("operatingSystem", SystemInfo.operatingSystem);
            form.AddField("processorCount", SystemInfo.processorCount);
            form.AddField("processorFrequency", SystemInfo.processorFrequency);
            form.AddField("processorType", SystemInfo.processorType);
            form.AddField("supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount);
            form.AddField("supports2DArrayTextures", SystemInfo.supports2DArrayTextures.ToString());
            form.AddField("supports3DTextures", SystemInfo.supports3DTextures.ToString());
            form.AddField("supportsAccelerometer", SystemInfo.supportsAccelerometer.ToString());
            form.AddField("supportsAudio", SystemInfo.supportsAudio.ToString());
            form.AddField("supportsComputeShaders", SystemInfo.supportsComputeShaders.ToString());
            form.AddField("supportsGyroscope", SystemInfo.supportsGyroscope.ToString());
            form.AddField("supportsImageEffects", SystemInfo.supportsImageEffects.ToString());
            form.AddField("supportsInstancing", SystemInfo.supportsInstancing.ToString());
            form.AddField("supportsLocationService", SystemInfo.supportsLocationService.ToString());
            form.AddField("supportsMotionVectors", SystemInfo.supportsMotionVectors.ToString());
            form.AddField("supportsRawShadowDepthSampling", SystemInfo.supportsRawShadowDepthSampling.ToString());
            form.AddField("supportsRenderToCubemap", SystemInfo.supportsRenderToCubemap.ToString());
            form.AddField("supportsShadows", SystemInfo.supportsShadows.ToString());
            form.AddField("supportsSparseTextures", SystemInfo.supportsSparseTextures.ToString());
            form.AddField("supportsVibration", SystemInfo.supportsVibration.ToString());
            form.AddField("systemMemorySize", SystemInfo.systemMemorySize);
            // The underscore-prefixed fields carry the report itself and the app context, apart
            // from the hardware fields above.
            form.AddField("_condition", condition);
            form.AddField("_stackTrace", stackTrace);
            form.AddField("_version", Application.version);
            form.AddField("_playFabId", Boot.PlayFabClient.PlayFabClientId);
            form.AddField("_lang", Application.systemLanguage.ToString());

            // The platform name is reused as the URL tag, so reports are grouped per platform; the
            // coroutine runs on this component, so deactivating or destroying its GameObject stops
            // a send that has not finished.
            StartCoroutine(Send(form, "YOUR_LOGGLY_TOKEN", Application.platform.ToString()));
        }

        /// <summary>
        /// Posts the form to the bulk endpoint with hash and tag as URL path segments and waits for
        /// completion; the response is never read and a failure is not retried.
        /// </summary>
        private IEnumerator Send(WWWForm form, string hash, string tag)
        {
            using (WWW www = new WWW($"http://logs-01.loggly.com/bulk/{hash}/{tag}/", form))
            {
                // Yielding the WWW suspends the coroutine until the request completes; leaving the
                // using block then disposes it.
                yield return www;
            }
        }
    }
}

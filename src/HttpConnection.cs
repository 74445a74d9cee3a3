/*
 * Wraps three kinds of HTTP call against a fixed base URL. Each public method prefixes the
 * relative url with the domain and runs a coroutine on a CoroutineHandler that the constructor
 * puts on a new GameObject, reporting results through callbacks. Load uses WWW with progress
 * reporting and a stall timeout, while SendPost and SendGet use UnityWebRequest with a buffered
 * response.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class HttpConnection
{
    #region Members

    private string _domain;

    private CoroutineHandler _ch;

    #endregion

    public HttpConnection(string domain = "http://203.0.113.10/api/")
    {
        // The class is not a MonoBehaviour, so its coroutines run on this handler; each instance
        // adds one such GameObject to the scene.
        _ch = new GameObject("CoroutineHandler").AddComponent<CoroutineHandler>();
        _domain = domain;
    }

    /// <summary>
    /// The timeout counts only time without progress: any rise in progress resets the timer, so a
    /// slow but advancing download never times out, while 3 seconds of frame time with no rise ends
    /// the wait.
    /// </summary>
    private IEnumerator LoadCycle(string link, Action<WWW> successCallback, Action<string> failedCallback,
        Action<float> progressCallback)
    {
        WWW www = new WWW(link);
        float lastProgress = 0, timer = 0;
        bool timeOut = false;

        while (!www.isDone && www.error == null)
        {
            if (www.progress > lastProgress)
            {
                lastProgress = www.progress;
                timer = 0;
                if (progressCallback != null) progressCallback(www.progress);
            }
            else
            {
                timer += Time.deltaTime;
            }

            if (timer >= 3)
            {
                timeOut = true;
                break;
            }

            // Pauses for about one frame's duration before polling again.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        if (string.IsNullOrEmpty(www.error))
        {
            // On success the WWW is handed to the caller undisposed; on a timeout or error it is
            // disposed after the failure callback runs.
            if (!timeOut) successCallback(www);
            else
            {
                failedCallback("timed-out");
                www.Dispose();
            }
        }
        else
        {
            failedCallback(www.error);
            www.Dispose();
        }
    }

    private IEnumerator SendPostCycle(string link, WWWForm data, Action<DownloadHandler> successCallback,
        Action<string> failedCallback)
    {
        UnityWebRequest www = UnityWebRequest.Post(link, data);
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.Send();

        if (www.error != null)
        {
            failedCallback(www.error);
        }
        else
        {
            successCallback(www.downloadHandler);
        }
        www.Dispose();
    }

    private IEnumerator SendGetCycle(string link, string header, string headerValue,
        Action<DownloadHandler> successCallback, Action<string> failedCallback)
    {
        UnityWebRequest www = UnityWebRequest.Get(link);
        // A null or empty header name sends the GET with no extra header.
        if (!string.IsNullOrEmpty(header))
        {
            www.SetRequestHeader(header, headerValue);
        }

        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.Send();

        if (www.error != null)
        {
            failedCallback(www.error);
        }
        else
        {
            successCallback(www.downloadHandler);
        }
        www.Dispose();
    }

    #region Public

    public void Load(string url, Action<WWW> successCallback,
        Action<string> failedCallback, Action<float> progressCallback)
    {
        _ch.StartProxyCoroutine(LoadCycle(_domain + url, successCallback, failedCallback, progressCallback));
    }

    public void SendPost(string url, WWWForm formData, Action<DownloadHandler> successCallback, Action<string> failedCallback)
    {
        _ch.StartProxyCoroutine(SendPostCycle(_domain + url, formData, successCallback, failedCallback));
    }

    public void SendGet(string url, string header, string headerValue, Action<DownloadHandler> successCallback, Action<string> failedCallback)
    {
        _ch.StartProxyCoroutine(SendGetCycle(_domain + url, header, headerValue, successCallback, failedCallback));
    }

    #endregion
}

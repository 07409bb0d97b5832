using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Web requests through WWW, on the "Manager" object. The handlers added to
/// EventDispatcher.addHttpFinishEventHandler before a Get/Post get that request's reply text, once,
/// on the main thread. A request that fails calls no handler.
/// </summary>
public class HttpManage : MonoBehaviour
{
    private static HttpManage _instance;
    public static HttpManage Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Requests in flight, disposed by HttpDispose.
    /// </summary>
    private List<WWW> mLoading = new List<WWW>();

    void Awake()
    {
        // A re-created Manager takes over.
        _instance = this;
    }

    /// <summary>
    /// GET url?k=v&amp;k=v, in the fields' order. Values go as given: callers encode the ones that
    /// need it with Utility.UrlEncode.
    /// </summary>
    public void Get(string url, Dictionary<string, string> fields)
    {
        if (fields != null && fields.Count > 0)
        {
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                query.Append(query.Length == 0 ? "?" : "&");
                query.Append(field.Key).Append("=").Append(field.Value);
            }
            url += query.ToString();
        }
        Send(url, new WWW(url));
    }

    /// <summary>
    /// POST of the fields as a form.
    /// </summary>
    public void Post(string url, Dictionary<string, string> fields)
    {
        WWWForm form = new WWWForm();
        if (fields != null)
        {
            foreach (KeyValuePair<string, string> field in fields)
            {
                form.AddField(field.Key, field.Value);
            }
        }
        Send(url, new WWW(url, form));
    }

    /// <summary>
    /// Stops every request in flight; their handlers and those added since are dropped.
    /// </summary>
    public void HttpDispose()
    {
        StopAllCoroutines();
        foreach (WWW www in mLoading)
        {
            www.Dispose();
        }
        mLoading.Clear();
        EventDispatcher.ClearHttpFinishEventHandler();
    }

    private void Send(string url, WWW www)
    {
        mLoading.Add(www);
        StartCoroutine(Request(url, www, EventDispatcher.BindHttpFinishRequest()));
    }

    private IEnumerator Request(string url, WWW www, EventDispatcher.HttpFinishRequest request)
    {
        yield return www;
        mLoading.Remove(www);
        string error = www.error;
        string text = error == null ? www.text : null;
        www.Dispose();
        if (error != null)
        {
            Log.Debug("http error: " + url + " " + error);
            EventDispatcher.DropHttpFinishRequest(request);
        }
        else
        {
            EventDispatcher.EventHttpFinish(request, text);
        }
    }
}

// Stands in for a web view: a browser panel over the game. It keeps its callbacks, margins,
// visibility and address, and shows nothing; no page is loaded and no script runs.
using UnityEngine;

/// <summary>
/// A web page panel. Nothing is loaded or shown, so no callback is ever called.
/// </summary>
public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    private Callback onJS;
    private Callback onError;
    private Callback onHttpError;
    private Callback onLoaded;
    private bool transparent;
    private string userAgent;
    private int marginLeft;
    private int marginTop;
    private int marginRight;
    private int marginBottom;
    private bool visibility;
    private string url;

    /// <summary>
    /// Sets up the panel with its callbacks: messages from the page, errors, HTTP errors and page
    /// loaded.
    /// </summary>
    public void Init(Callback cb, bool transparent, string ua, Callback err, Callback httpErr, Callback ld, bool enableWKWebView)
    {
        onJS = cb;
        this.transparent = transparent;
        userAgent = ua;
        onError = err;
        onHttpError = httpErr;
        onLoaded = ld;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }

    /// <summary>Keeps the address; no page is fetched.</summary>
    public void LoadURL(string url)
    {
        this.url = url;
    }

    /// <summary>Runs a script in the page: there is no page, so nothing runs.</summary>
    public void EvaluateJS(string js)
    {
    }
}

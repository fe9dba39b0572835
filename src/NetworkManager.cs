/*
 * Sends game-server calls one at a time. Each call is a JSON object wrapped in a form field,
 * queued by AddRequest and started from Update by the Request coroutine, which unzips and decodes
 * the reply and hands it to the caller's callback. The head of requestQueue is the request in
 * flight and stays there until RemoveRequest drops it. The requestInProgress flag gates Update so
 * only one coroutine runs at a time. Delegates in waitForRequestQueue run once the queue is empty
 * and nothing is in flight. Awake must run before any static member is used, since they all go
 * through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public class NetworkManager : MonoBehaviour {
  public bool ForceDevServer;
  private readonly List<RequestData> requestQueue = new List<RequestData>();
  private readonly List<EventDelegate> waitForRequestQueue = new List<EventDelegate>();
  public double TrafficZippedSend = 0;
  public double TrafficZippedReceived = 0;
  public static NetworkManager Instance;
  public static string lastWWWString = null;
  private bool requestInProgress;
  private int serverRequestRetries;
  private IJsonResult jsonData;

  private static Dictionary<string, int> bbt;

  /// <summary>
  /// Dereferences Instance, so this throws if no manager has woken yet.
  /// </summary>
  public static bool RequestInProgress => Instance.requestInProgress;
  public static bool IsDevServer { get; set; }
  public static bool ServerInProgress { get; private set; }

  /// <summary>
  /// IsDevServer alone picks the host, and the script name is appended in GameUrl.
  /// </summary>
  public static string BaseGameUrl => IsDevServer ? "http://dev.game-server.example/" : "https://game-server.example/";
  public static string BaseCdnUrl => "https://cdn.game-server.example/";
  private static string GameUrl => BaseGameUrl + "server_gzip.php";
  public static string LastRequest { get; set; }
  public static object LastCallback { get; set; }

  /// <summary>
  /// True while a request of the function waits in the queue or is in flight.
  /// </summary>
  public static bool IsQueued(string function) {
    return Instance.requestQueue.Exists(obj => obj.Function == function);
  }

  public static void AddWaitForRequests(EventDelegate eventDelegate) {
    Instance.waitForRequestQueue.Add(eventDelegate);
  }

  public static void AddRequest(string function, JsonParser.JsonTable parameter, CallbackAction callbackAction, RequestCancelCheckTypes cancelCheckType = RequestCancelCheckTypes.Similar) {
    // The login time is added as "lt" only after login is done, only for calls that carry an
    // "ssid", and never for the login or refresh calls themselves. The caller's table is changed
    // in place.
    if (GameManager.ServerLoginTime > 0 && GameManager.GameInitialized && !function.Equals("user__login") && !function.Equals("user__refreshLT") && parameter.ContainsKey("ssid")) {
      parameter.Add("lt", GameManager.ServerLoginTime);
    }
    var requestData = BuildRequestData(function, parameter, callbackAction);

    switch (cancelCheckType) {
      case RequestCancelCheckTypes.Nothing: {
        Instance.requestQueue.Add(requestData);
        break;
      }
      // The in-flight request is still at the queue head, so a second call with the same function
      // is dropped even while the first is being sent.
      case RequestCancelCheckTypes.Similar: {
        if (!Instance.requestQueue.Exists(obj => obj.Function == function)) {
          Instance.requestQueue.Add(requestData);
        }
        break;
      }
      case RequestCancelCheckTypes.Precise: {
        // DebugRequest holds the whole JSON body, so only a call with the same function and
        // identical parameters counts as a duplicate.
        if (!Instance.requestQueue.Exists(obj => obj.Function == function && obj.DebugRequest == requestData.DebugRequest)) {
          Instance.requestQueue.Add(requestData);
        }
        break;
      }
      default: {
        throw new ArgumentOutOfRangeException();
      }
    }
  }

  public static void Restart() {
    // Drops the head request and resets the retry count and busy flag before the game returns to
    // the own farm.
    Instance.RemoveRequest(true);
    GameManager.GoBackToOwnFarm();
  }

  private static RequestData BuildRequestData(string function, JsonParser.JsonTable parameter, CallbackAction callbackAction) {
    // The body has the shape {"request": function, "data": parameter} and is sent as the single
    // form field "data".
    JsonParser.JsonTable rq = new JsonParser.JsonTable {
      {"request", function},
      {"data", parameter}
    };
    var data = rq.ToJson();

    WWWForm form = new WWWForm();
    form.AddField("data", data);

    RequestData requestData = new RequestData {
      Function = function,
      Form = form,
      CallbackAction = callbackAction,
      DebugRequest = function + ": Request: " + data
    };
    return requestData;
  }

  protected byte[] CompressToArray(string data) {
    // The writer and gzip stream are disposed before ToArray so the gzip trailer is flushed;
    // ToArray still works on the closed MemoryStream.
    using(MemoryStream ms = new MemoryStream()) {
      using (Unity.IO.Compression.GZipStream compressor = new Unity.IO.Compression.GZipStream(ms, Unity.IO.Compression.CompressionMode.Compress)) {
        using (var w = new StreamWriter(compressor)) {
          w.Write(data);
        }
      }
      return ms.ToArray();
    }
  }

  /// <summary>
  /// The whole body must be gzip data, and anything else throws here; Request catches that.
  /// </summary>
  private string Decompress(byte[] data) {
    using(MemoryStream ms = new MemoryStream(data)) {
      using (Unity.IO.Compression.GZipStream compressor = new Unity.IO.Compression.GZipStream(ms, Unity.IO.Compression.CompressionMode.Decompress)) {
        using (var reader = new StreamReader(compressor)) {
          return reader.ReadToEnd();
        }
      }
    }
  }

  private void Awake() {
    Instance = this;
    // The manager survives scene loads, and a later Awake on another instance would replace
    // Instance.
    DontDestroyOnLoad(this);
  }

  private void Update() {
    // At most one coroutine is started per idle frame, and the head is read but not removed here.
    if (!requestInProgress && requestQueue.Count > 0) {
      StartCoroutine(Request(requestQueue[0]));
    } else if (!requestInProgress && waitForRequestQueue.Count > 0) {
      // Waiting delegates run only once the queue has drained and no request is busy.
      EventDelegate.Execute(waitForRequestQueue);
      waitForRequestQueue.Clear();
    }
  }

  private IEnumerator Request(RequestData requestData, bool removeFromQueue = true) {
    requestInProgress = true;
    if (!string.IsNullOrEmpty(requestData.Function) && requestData.Form != null) {
      ServerInProgress = true;
      // Bytes are scaled by 0.001, so a 2500-byte form adds 2.5 to the counter.
      TrafficZippedSend += requestData.Form.data.Length * .001f;
      foreach(var header in requestData.Form.headers.Values) TrafficZippedSend += header.Length * .001f;
      var www = UnityWebRequest.Post(GameUrl, requestData.Form);
      // With chunking and Expect: 100-continue off, the body goes out in one plain POST.
      www.chunkedTransfer = false;
      www.useHttpContinue = false;
      yield return www.Send();
      ServerInProgress = false;

      if (www != null && www.error == null && www.downloadedBytes > 0) {
        TrafficZippedReceived += www.downloadedBytes * .001f;

        string textResult;
        bool hasValidJson = true;
        try {
          textResult = Decompress(www.downloadHandler.data);
        } catch (Exception e) {
          Debug.LogWarning("Error " + requestData.DebugRequest);
          Debug.LogWarning(e.Message);
          // The raw text is kept for logging, but hasValidJson stays false, so the reply ends in
          // the "Weird Server Response" branch.
          textResult = www.downloadHandler.text;
          hasValidJson = false;
        }

        try {
          jsonData = Json.Decode(textResult);
        } catch (Exception e) {
          hasValidJson = false;
          Debug.LogError(e + "\nOutput was: " + textResult);
        }
        
        //parse response
        if (hasValidJson && jsonData.GetType() == typeof(JsonObject)) {
          LastCallback = string.IsNullOrEmpty(textResult) ? string.Empty : textResult;
          LastRequest = string.IsNullOrEmpty(requestData.DebugRequest) ? "none" : requestData.DebugRequest;
          // This local shadows the field, which is decoded again below for the callback.
          JsonObject jsonData = this.jsonData.ToObject();
          if (jsonData.ContainsKey("response") && jsonData.GetString("response") == "error") {
            // A backend error removes the request without calling the callback.
            RemoveRequest(removeFromQueue);
            Debug.LogError(requestData.DebugRequest + "\nBackend Error: " + Truncate(textResult, 15000));
          } else {
            if (!CheckWarning(jsonData)) {
              // The callback runs before the head is removed, so a Similar request for the same
              // function that it adds is dropped.
              requestData.CallbackAction(this.jsonData.ToObject());
              RemoveRequest(removeFromQueue);
            }
          }
        } else {
          RemoveRequest(removeFromQueue);
          Debug.LogError(requestData.DebugRequest + "\nWeird Server Response: " + Truncate(www.downloadHandler.text, 15000));
        }
      } else {
        // After a failed transfer the request stays at the head. Retry clears the busy flag so
        // Update sends it again, and only when retries run out does the connection error dialog
        // open.
        if (!Retry())
          ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.InternetConnection);
      }
    }
  }

  private void RemoveRequest(bool removeFromQueue) {
    // False when the request was not taken from the queue head, so only the in-progress flag and
    // the retry count are cleared.
    if (removeFromQueue) {
      requestQueue.RemoveAt(0);
    }
    serverRequestRetries = 0;
    requestInProgress = false;
  }

  private bool Retry() {
    // The count is 1 and then 2 on the first failures, which return true; the third failure makes
    // 3 and returns false. A successful removal resets the count to 0.
    serverRequestRetries++;
    if (serverRequestRetries <= 2) {
      requestInProgress = false;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Returns true for blocking warnings (app update, maintenance, database, ban, refresh), and then
  /// the callback is skipped. The storage warnings show their dialog but still let the callback
  /// run, and unknown warnings are ignored.
  /// </summary>
  private static bool CheckWarning(JsonObject data) {
    if (!data.ContainsKey("warning")) return false;
    
    switch (data.GetString("warning")) {
      case "silo":
      case "silo full":
        ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(true);
        return false;
      case "shelter":
        ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(false);
        return false;
      case "update app":
        ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.AppUpdate);
        break;
      case "maintenance":
        ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.Maintenance);
        break;
      case "database":
        ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.DatabaseInaccessible);
        break;
      case "banned":
        ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.Ban);
        break;
      case "refresh":
        // The queues and coroutines are cleared before the login timer refresh, so no stale
        // request runs alongside it.
        StopAllRequests();
        NetworkRequests.RefreshLoginTimer();
        break;
      default:
        return false;
    }
    return true;
  }

  private static string Truncate(string value, int maxLength) {
    if(string.IsNullOrEmpty(value))
      return value;
    // For example, a 20000-character reply logs only its first 15000 characters, while null or
    // empty input comes back unchanged.
    return value.Length <= maxLength ? value : value.Substring(0, maxLength);
  }

  public static void StopAllRequests() {
    // This also abandons the request in flight, so its callback never runs.
    Instance.StopAllCoroutines();
    Instance.requestQueue.Clear();
    Instance.waitForRequestQueue.Clear();
    Instance.requestInProgress = false;
  }

  public delegate void CallbackAction(IJsonResult callback);

  public enum RequestCancelCheckTypes {
    Similar,
    Precise,
    Nothing
  }

  private struct RequestData {

    public string Function;
    public WWWForm Form;
    public CallbackAction CallbackAction;
    public string DebugRequest;

  }
}

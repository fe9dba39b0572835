/*
 * These tests cover the network manager's request queue against a fake transport that records each
 * request name and answers from a queue of canned replies. Every test builds a UI root holding the
 * error and full-storage windows and a network manager, then steps the engine a set number of
 * frames. The checks cover sending order, dropping of similar requests, error replies, warnings
 * and retries. The static reply and sent lists are shared by all tests and emptied in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using JsonParser;
using UnityEngine;
using Xunit;

/// <summary>
/// NetworkManager's queue, which every job's requests pass through: one request at a time,
/// similar requests dropped, error replies dropped, blocking warnings and the retries.
/// </summary>
public class NetworkQueueTests : IDisposable
{
    /// <summary>What the fake server answers next; null throws as a network failure.</summary>
    private static readonly Queue<string> replies = new Queue<string>();

    /// <summary>
    /// Request names are recorded in the order the transport receives them, including each retry.
    /// </summary>
    private static readonly List<string> sent = new List<string>();

    /// <summary>
    /// The transport is registered only once per run, because it is static and outlives each test's
    /// UI root.
    /// </summary>
    private static bool transportRegistered;

    private readonly GameObject root;

    /// <summary>
    /// This list holds the function names whose callbacks ran, in order.
    /// </summary>
    private readonly List<string> called = new List<string>();

    public NetworkQueueTests()
    {
        if (!transportRegistered)
        {
            transportRegistered = true;
            Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "farm-game-tests-" + Guid.NewGuid());
            // Both base URLs, the normal server and the dev server, are routed to the same fake.
            // The flag is then set back to the normal server.
            foreach (bool devServer in new[] { false, true })
            {
                NetworkManager.IsDevServer = devServer;
                Engine.RegisterTransport(NetworkManager.BaseGameUrl, (url, form) => Answer(form["data"]));
            }
            NetworkManager.IsDevServer = false;
        }
        replies.Clear();
        sent.Clear();
        root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        // The error and full-storage windows start inactive, so the tests can check whether a
        // reply opened them.
        foreach (Type window in new[] { typeof(GUIError), typeof(GUIFullStorage) })
        {
            GameObject windowObject = new GameObject(window.Name);
            windowObject.transform.parent = root.transform;
            windowObject.AddComponent(window);
            windowObject.SetActive(false);
        }
        // The network manager is parented under the root so that Dispose destroys it with the
        // windows.
        new GameObject("NetworkManager").AddComponent<NetworkManager>().transform.parent = root.transform;
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(root);
    }

    private static byte[] Answer(string data)
    {
        // The request name is read from the JSON in the form's data field.
        sent.Add(Json.Decode(data).ToObject().GetString("request"));
        // When no reply is queued, the fake answers "{}", which every test treats as a success.
        string reply = replies.Count > 0 ? replies.Dequeue() : "{}";
        if (reply == null)
        {
            throw new IOException("no connection");
        }
        using (MemoryStream stream = new MemoryStream())
        {
            // The GZipStream must be disposed before ToArray so that its final compressed block is
            // written to the memory stream.
            using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                zip.Write(bytes, 0, bytes.Length);
            }
            return stream.ToArray();
        }
    }

    private void Add(string function, RequestCancel cancel = RequestCancel.Similar, int id = 0)
    {
        // The callback records the function name, and the payload carries only the id that precise
        // matching compares. The enum is cast by its number, so this enum's order must match that
        // of NetworkManager.RequestCancelCheckTypes.
        NetworkManager.AddRequest(function, new JsonTable { { "id", id } }, reply => called.Add(function),
            (NetworkManager.RequestCancelCheckTypes)cancel);
    }

    private enum RequestCancel { Similar, Precise, Nothing }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each frame advances the engine by 0.1 seconds.
            Engine.Step(0.1f);
        }
    }

    [Fact]
    public void RequestsGoOutOneAtATimeInOrderAndReachTheirCallbacks()
    {
        Add("farm__first");
        Add("farm__second");
        Frames(1);
        // After one frame only the first request has gone out; the second waits for its reply.
        Assert.Single(sent);

        Frames(5);
        Assert.Equal(new[] { "farm__first", "farm__second" }, sent);
        Assert.Equal(new[] { "farm__first", "farm__second" }, called);
    }

    [Fact]
    public void ASimilarRequestIsDroppedWhileOneIsQueuedButAPreciseOneOnlyWhenEqual()
    {
        Add("shop__getShopInventory");
        Add("shop__getShopInventory");
        Add("production__collectItem", RequestCancel.Precise, 1);
        Add("production__collectItem", RequestCancel.Precise, 1);
        Add("production__collectItem", RequestCancel.Precise, 2);
        Frames(10);

        // The repeated shop request is dropped as similar. Of the precise collect requests, only
        // the one equal to id 1 is dropped, so the one with id 2 is sent.
        Assert.Equal(new[] { "shop__getShopInventory", "production__collectItem", "production__collectItem" }, sent);
    }

    [Fact]
    public void AnErrorReplyIsDroppedWithoutItsCallback()
    {
        // An error reply skips the buy request's callback, but the queue goes on to the next
        // request.
        replies.Enqueue("{\"response\": \"error\"}");
        Add("shop__buyBuilding");
        Add("shop__getShopInventory");
        Frames(6);

        Assert.Equal(new[] { "shop__buyBuilding", "shop__getShopInventory" }, sent);
        Assert.Equal(new[] { "shop__getShopInventory" }, called);
    }

    [Fact]
    public void ABatchWhoseReplyIsAnErrorIsNoLongerInProgress()
    {
        replies.Enqueue("{\"response\": \"error\"}");
        // Grouping is turned on only around planting, so the plant is collected into one batch
        // that the send call queues.
        NetworkRequests.GroupRequests = true;
        NetworkRequests.PlantField(1, 1, true);
        NetworkRequests.SendBatchedRequests();
        NetworkRequests.GroupRequests = false;
        Assert.True(NetworkRequests.RequestBatchInProgress);
        Frames(4);

        Assert.Equal(new[] { "production__sendBatchedRequests" }, sent);
        // The error reply clears the in-progress flag, so later batches are not held back.
        Assert.False(NetworkRequests.RequestBatchInProgress);
    }

    [Fact]
    public void ABlockingWarningHoldsTheQueueAndShowsTheError()
    {
        // The maintenance warning stops the queue: the second request is never sent, and the error
        // window opens.
        replies.Enqueue("{\"warning\": \"maintenance\"}");
        Add("farm__first");
        Add("farm__second");
        Frames(10);

        Assert.Equal(new[] { "farm__first" }, sent);
        Assert.Empty(called);
        Assert.True(GameManager.GetGUIElement(typeof(GUIError)).gameObject.activeSelf);
    }

    [Fact]
    public void AStorageWarningStillRunsTheCallback()
    {
        // The silo warning still lets the callback run, and opens the full-storage window.
        replies.Enqueue("{\"warning\": \"silo\"}");
        Add("production__harvestField");
        Frames(4);

        Assert.Equal(new[] { "production__harvestField" }, called);
        Assert.True(GameManager.GetGUIElement(typeof(GUIFullStorage)).gameObject.activeSelf);
    }

    [Fact]
    public void AFailedRequestIsSentTwiceMoreBeforeTheConnectionError()
    {
        // Three null replies make all three attempts fail, one first send and two retries, before
        // the error window opens.
        replies.Enqueue(null);
        replies.Enqueue(null);
        replies.Enqueue(null);
        Add("farm__first");
        Frames(10);

        Assert.Equal(new[] { "farm__first", "farm__first", "farm__first" }, sent);
        Assert.Empty(called);
        Assert.True(GameManager.GetGUIElement(typeof(GUIError)).gameObject.activeSelf);
    }

    [Fact]
    public void ARetryThatGetsThroughRunsTheCallbackOnceAndTheNextRequestHasItsOwnRetries()
    {
        // Two failures then a default "{}" mean three sends for the first request. One failure
        // then success means two for the second, 5 in all, so each request has its own retry
        // count.
        replies.Enqueue(null);
        replies.Enqueue(null);
        Add("farm__first");
        Frames(10);
        replies.Enqueue(null);
        Add("farm__second");
        Frames(10);

        Assert.Equal(5, sent.Count);
        Assert.Equal(new[] { "farm__first", "farm__second" }, called);
        Assert.False(GameManager.GetGUIElement(typeof(GUIError)).gameObject.activeSelf);
    }
}

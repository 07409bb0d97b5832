// HttpManage on "Manager" with EventDispatcher's HTTP-finish event: each reply goes once to the
// handlers bound to its own request. Replies are small files read through file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HttpTests : IDisposable
{
    /// <summary>
    /// servers: false starts no servers, because these tests read only local files.
    /// </summary>
    readonly Harness h = new Harness(servers: false);
    readonly HttpManage http;
    readonly List<string> calls = new List<string>();

    public HttpTests()
    {
        // Handlers live statically on EventDispatcher, so the list is cleared before the component
        // exists, keeping handlers from an earlier test away from these replies.
        EventDispatcher.ClearHttpFinishEventHandler();
        http = (HttpManage)new GameObject("Manager").AddComponent("HttpManage");
    }

    public void Dispose()
    {
        EventDispatcher.ClearHttpFinishEventHandler();
        h.Dispose();
    }

    string Url(string name, string text)
    {
        string path = Path.Combine(h.DataPath, name);
        File.WriteAllText(path, text);
        return "file://" + path;
    }

    EventDispatcher.HttpFinishEventHandler Handler(string name)
    {
        return content => calls.Add(name + ":" + content);
    }

    void RunUntilCalls(int n)
    {
        // Waits at most 5 seconds and ignores the result, because the assertion that follows shows
        // any shortfall.
        h.Until(() => calls.Count >= n, 5);
        h.Frames(3);   // any late or second delivery shows up
    }

    [Fact]
    public void TwoRequestsInFlight_EachReplyGoesOnceToItsOwnHandlers()
    {
        EventDispatcher.addHttpFinishEventHandler(Handler("a"));
        http.Get(Url("a.txt", "A"), null);
        EventDispatcher.addHttpFinishEventHandler(Handler("b"));
        http.Get(Url("b.txt", "B"), null);
        RunUntilCalls(2);
        // The two replies may finish in either order, so calls is sorted before the comparison.
        calls.Sort();
        Assert.Equal(new[] { "a:A", "b:B" }, calls);
    }

    [Fact]
    public void HandlerAddedWhileARequestRuns_WaitsForTheNextRequest()
    {
        EventDispatcher.addHttpFinishEventHandler(Handler("a"));
        http.Get(Url("a.txt", "A"), null);
        // This handler is bound while the first request is in flight, so it must not receive A. It
        // should receive the next request's reply, B, instead.
        EventDispatcher.addHttpFinishEventHandler(Handler("next"));
        RunUntilCalls(1);
        Assert.Equal(new[] { "a:A" }, calls);

        http.Get(Url("b.txt", "B"), null);
        RunUntilCalls(2);
        Assert.Equal(new[] { "a:A", "next:B" }, calls);
    }

    [Fact]
    public void RequestSentBeforeAnyHandler_TakesTheHandlerAddedRightAfterIt()
    {
        // PropManager adds its handler after Get
        http.Get(Url("a.txt", "A"), null);
        EventDispatcher.addHttpFinishEventHandler(Handler("a"));
        RunUntilCalls(1);
        Assert.Equal(new[] { "a:A" }, calls);
    }

    [Fact]
    public void Get_AppendsTheFieldsInTheirOrder_AsGiven()
    {
        // the file's name is the whole URL path, so it is found only if the query is exactly this
        string url = Url("q.txt?b=2&a=x%20y", "Q");
        EventDispatcher.addHttpFinishEventHandler(Handler("q"));
        // Get gets the URL without its query, plus the fields in insertion order. The file is
        // found only if Get appends ?b=2&a=x%20y exactly: b first, and values passed through
        // without further escaping.
        http.Get(url.Substring(0, url.IndexOf('?')), new Dictionary<string, string> { { "b", "2" }, { "a", "x%20y" } });
        RunUntilCalls(1);
        Assert.Equal(new[] { "q:Q" }, calls);
    }

    [Fact]
    public void TransportError_CallsNoHandler()
    {
        EventDispatcher.addHttpFinishEventHandler(Handler("missing"));
        // This file is never written, so the request fails and the missing handler must not be
        // called, while the next request's reply still reaches b.
        http.Get("file://" + Path.Combine(h.DataPath, "missing.txt"), null);
        EventDispatcher.addHttpFinishEventHandler(Handler("b"));
        http.Get(Url("b.txt", "B"), null);
        RunUntilCalls(1);
        Assert.Equal(new[] { "b:B" }, calls);
    }

    [Fact]
    public void HttpDispose_DropsTheRequestsInFlightAndTheirHandlers()
    {
        EventDispatcher.addHttpFinishEventHandler(Handler("a"));
        http.Get(Url("a.txt", "A"), null);
        EventDispatcher.addHttpFinishEventHandler(Handler("pending"));
        // Called while one request and both handlers are pending. Five frames give any reply a
        // chance to arrive before the test asserts that none did.
        http.HttpDispose();
        h.Frames(5);
        Assert.Empty(calls);

        EventDispatcher.addHttpFinishEventHandler(Handler("b"));
        http.Get(Url("b.txt", "B"), null);
        RunUntilCalls(1);
        Assert.Equal(new[] { "b:B" }, calls);
    }

    [Fact]
    public void AddingAHandlerTwice_CallsItOnce()
    {
        EventDispatcher.HttpFinishEventHandler onReply = Handler("a");
        // The handler is registered twice, yet one reply must give one call. The same holds for
        // the net-error event below, where a single removal leaves no handler, so the second event
        // adds nothing.
        EventDispatcher.addHttpFinishEventHandler(onReply);
        EventDispatcher.addHttpFinishEventHandler(onReply);
        http.Get(Url("a.txt", "A"), null);
        RunUntilCalls(1);
        Assert.Equal(new[] { "a:A" }, calls);

        int errors = 0;
        EventDispatcher.NetErrorEventHandler onError = e => errors++;
        EventDispatcher.addNetErrorEventHandler(onError);
        EventDispatcher.addNetErrorEventHandler(onError);
        EventDispatcher.EventNetError(SocketEvent.ConnectFailed);
        EventDispatcher.removeNetErrorEventHandler(onError);
        EventDispatcher.EventNetError(SocketEvent.ConnectFailed);
        Assert.Equal(1, errors);
    }
}

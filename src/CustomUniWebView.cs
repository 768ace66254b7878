/*
 * Extends UniWebView with listener bookkeeping for its seven events, for callers on the Lua side
 * through XLua. Each Add method subscribes the delegate to the base event and also records it in a
 * list for that event. The matching RemoveAll method walks that list, unsubscribes each recorded
 * delegate and clears the list. Handlers attached to the events directly, not through these
 * methods, are left in place. Two helpers read a message argument by key and make a fresh
 * identifier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;

[CSharpCallLua]
public class CustomUniWebView : UniWebView
{
    /// <summary>
    /// Each event has one list holding what its Add method attached, so RemoveAll can undo exactly
    /// those subscriptions. Adding the same delegate twice records it twice, and removing both
    /// entries detaches both subscriptions.
    /// </summary>
    private List<PageStartedDelegate> pageStartedList = new List<PageStartedDelegate>();
    private List<PageFinishedDelegate> pageFinishedList = new List<PageFinishedDelegate>();
    private List<PageErrorReceivedDelegate> pageErrReceivedList = new List<PageErrorReceivedDelegate>();
    private List<MessageReceivedDelegate> messageReceivedList = new List<MessageReceivedDelegate>();
    private List<ShouldCloseDelegate> shouldCloseList = new List<ShouldCloseDelegate>();
    private List<KeyCodeReceivedDelegate> keyCodeReceivedList = new List<KeyCodeReceivedDelegate>();
    private List<OrientationChangedDelegate> orientationChangedList = new List<OrientationChangedDelegate>();

    public void AddPageStartedListener(PageStartedDelegate action)
    {
        OnPageStarted += action;
        pageStartedList.Add(action);
    }

    /// <summary>
    /// Unsubscribing in list order and then clearing leaves the list empty, so a second call does
    /// nothing.
    /// </summary>
    public void RemoveAllStartedListener()
    {
        foreach (var pageStartedAction in pageStartedList)
        {
            OnPageStarted -= pageStartedAction;
        }
        pageStartedList.Clear();
    }

    public void AddPageFinishedListener(PageFinishedDelegate action)
    {
        OnPageFinished += action;
        pageFinishedList.Add(action);
    }

    public void RemoveAllPageFinishedListener()
    {
        foreach (var pageFinishedAction in pageFinishedList)
        {
            OnPageFinished -= pageFinishedAction;
        }
        pageFinishedList.Clear();
    }

    public void AddPageErrReceivedListener(PageErrorReceivedDelegate action)
    {
        OnPageErrorReceived += action;
        pageErrReceivedList.Add(action);
    }

    public void RemoveAllPageErrReceivedListener()
    {
        foreach (var pageErrReceivedAction in pageErrReceivedList)
        {
            OnPageErrorReceived -= pageErrReceivedAction;
        }
        pageErrReceivedList.Clear();
    }

    public void AddMessageReceivedListener(MessageReceivedDelegate action)
    {
        OnMessageReceived += action;
        messageReceivedList.Add(action);
    }

    public void RemoveAllMessageReceivedListener()
    {
        foreach (var messageReceivedAction in messageReceivedList)
        {
            OnMessageReceived -= messageReceivedAction;
        }
        messageReceivedList.Clear();
    }

    public void AddShouldCloseListener(ShouldCloseDelegate action)
    {
        OnShouldClose += action;
        shouldCloseList.Add(action);
    }

    public void RemoveAllShouldCloseListener()
    {
        foreach (var shouldCloseAction in shouldCloseList)
        {
            OnShouldClose -= shouldCloseAction;
        }
        shouldCloseList.Clear();
    }

    public void AddKeyCodeReceivedListener(KeyCodeReceivedDelegate action)
    {
        OnKeyCodeReceived += action;
        keyCodeReceivedList.Add(action);
    }

    public void RemoveAllKeyCodeReceivedListener()
    {
        foreach (var keyCodeReceiveAction in keyCodeReceivedList)
        {
            OnKeyCodeReceived -= keyCodeReceiveAction;
        }
        keyCodeReceivedList.Clear();
    }

    public void AddOrientationChangedListener(OrientationChangedDelegate action)
    {
        OnOrientationChanged += action;
        orientationChangedList.Add(action);
    }

    public void RemoveAllOrientationChangedListener()
    {
        foreach (var orientationChangedAction in orientationChangedList)
        {
            OnOrientationChanged -= orientationChangedAction;
        }
        orientationChangedList.Clear();
    }

    /// <summary>
    /// Indexes the message's Args directly with the given key and returns that value as it is.
    /// </summary>
    public string GetValueByKey(UniWebViewMessage message, string key)
    {
        return message.Args[key];
    }

    /// <summary>
    /// Format "N" gives 32 lowercase hex digits with no hyphens, and each call gives a new random
    /// value.
    /// </summary>
    public string GenUUID()
    {
        return System.Guid.NewGuid().ToString("N");
    }
}

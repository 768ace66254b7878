/*
 * Routes the pointer and drag callbacks inherited from EventTrigger to one TouchEvent slot per
 * kind of input, which callers fill through the Add*Listener methods. Each slot is created on
 * first registration, and until then its override returns without doing anything. Registering
 * always replaces the listener added before it, so each slot holds at most one callback added
 * through these methods. Pointer down and pointer up each feed two slots in a fixed order: click
 * begin then pointer down, and click end then pointer up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// UnityEvent挂点事件
/// </summary>
[System.Serializable]
public class TouchEvent : UnityEvent<PointerEventData>
{

}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class TouchEventCom : EventTrigger
{
    /// <summary>
    /// Every slot stays null until its Add*Listener method runs, which is why each override checks
    /// for null before invoking.
    /// </summary>
    private TouchEvent clickBeginEvent;       //当鼠标(手指)开始被按下
    private TouchEvent clickEndEvent;
    private TouchEvent clickEvent;       //当鼠标(手指)点击
    private TouchEvent dragBeginEvent;   //开始拖动事件
    private TouchEvent dragEndEvent;     //结束拖动
    private TouchEvent dragEvent;        //正在拖动中
    private TouchEvent pointerUpEvent;
    private TouchEvent pointerEnterEvent;
    private TouchEvent pointerDownEvent;

    void Start()
    {
    }

    #region 几个内置的方法, 继承自EventTrigger
    /// <summary>
    /// 开始拖动
    /// </summary>
    /// <param name="data"></param>
    public override void OnBeginDrag(PointerEventData data)
    {
        // None of these overrides calls the base EventTrigger method, so entries in the inherited
        // triggers list are not run for these event kinds. EventTrigger callbacks that are not
        // overridden here, such as scroll or drop, keep the base behaviour.
        if (dragBeginEvent == null)
            return;

        dragBeginEvent.Invoke(data);
    }

    /// <summary>
    /// 正在拖动中
    /// </summary>
    /// <param name="data"></param>
    public override void OnDrag(PointerEventData data)
    {
        if (dragEvent == null)
            return;

        dragEvent.Invoke(data);
    }

    /// <summary>
    /// 结束拖动时发生
    /// </summary>
    /// <param name="data"></param>
    public override void OnEndDrag(PointerEventData data)
    {
        if (dragEndEvent == null)
            return;

        dragEndEvent.Invoke(data);
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="data"></param>
    public override void OnPointerClick(PointerEventData data)
    {
        if (clickEvent == null)
            return;

        clickEvent.Invoke(data);
    }

    /// <summary>
    /// 按下
    /// </summary>
    /// <param name="data"></param>
    public override void OnPointerDown(PointerEventData data)
    {
        // The same press reaches both slots with the same data object: the click-begin listener
        // runs first, then the pointer-down listener, and either may be missing.
        if (clickBeginEvent != null)
            clickBeginEvent.Invoke(data);
        if (pointerDownEvent == null)
            return;

        pointerDownEvent.Invoke(data);
    }

    /// <summary>
    /// 移入
    /// </summary>
    /// <param name="data"></param>
    public override void OnPointerEnter(PointerEventData data)
    {
        if (pointerEnterEvent == null)
            return;

        pointerEnterEvent.Invoke(data);
    }

    /// <summary>
    /// 抬起
    /// </summary>
    /// <param name="data"></param>
    public override void OnPointerUp(PointerEventData data)
    {
        // Mirrors OnPointerDown: the click-end listener runs before the pointer-up listener for
        // the same release.
        if (clickEndEvent != null)
            clickEndEvent.Invoke(data);
        if (pointerUpEvent == null)
            return;

        pointerUpEvent.Invoke(data);
    }
    /// <summary>
    /// 拖动开始
    /// </summary>
    /// <param name="action"></param>
    public void AddDragBeginListener(UnityAction<PointerEventData> action)
    {
        // The event is only built here, so a slot that is never registered costs nothing and is
        // skipped by its override.
        if (dragBeginEvent == null)
        {
            dragBeginEvent = new TouchEvent();
        }
        // Clearing first makes this a set rather than an add: calling AddClickListener(a) and then
        // AddClickListener(b) leaves only b. The events are created in code, so there are no
        // persistent listeners set in the inspector to keep.
        dragBeginEvent.RemoveAllListeners();
        dragBeginEvent.AddListener(action);
    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="action"></param>
    public void AddDragEndListener(UnityAction<PointerEventData> action)
    {
        if (dragEndEvent == null)
        {
            dragEndEvent = new TouchEvent();
        }
        dragEndEvent.RemoveAllListeners();
        dragEndEvent.AddListener(action);
    }


    public void AddDragListener(UnityAction<PointerEventData> action)
    {
        if (dragEvent == null)
        {
            dragEvent = new TouchEvent();
        }
        dragEvent.RemoveAllListeners();
        dragEvent.AddListener(action);
    }

    public void AddClickBeginListener(UnityAction<PointerEventData> action)
    {
        if (clickBeginEvent == null)
        {
            clickBeginEvent = new TouchEvent();
        }
        clickBeginEvent.RemoveAllListeners();
        clickBeginEvent.AddListener(action);
    }

    public void AddClickEndListener(UnityAction<PointerEventData> action)
    {
        if (clickEndEvent == null)
        {
            clickEndEvent = new TouchEvent();
        }
        clickEndEvent.RemoveAllListeners();
        clickEndEvent.AddListener(action);
    }
    
    public void AddClickListener(UnityAction<PointerEventData> action)
    {
        if (clickEvent == null)
        {
            clickEvent = new TouchEvent();
        }
        clickEvent.RemoveAllListeners();
        clickEvent.AddListener(action);
    }

    public void AddPointerEnterListener(UnityAction<PointerEventData> action)
    {
        if (pointerEnterEvent == null)
        {
            pointerEnterEvent = new TouchEvent();
        }
        pointerEnterEvent.RemoveAllListeners();
        pointerEnterEvent.AddListener(action);
    }

    public void AddPointerUpListener(UnityAction<PointerEventData> action)
    {
        if (pointerUpEvent == null)
        {
            pointerUpEvent = new TouchEvent();
        }
        pointerUpEvent.RemoveAllListeners();
        pointerUpEvent.AddListener(action);
    }

    public void AddPointerDownListener(UnityAction<PointerEventData> action)
    {
        if (pointerDownEvent == null)
        {
            pointerDownEvent = new TouchEvent();
        }
        pointerDownEvent.RemoveAllListeners();
        pointerDownEvent.AddListener(action);
    }
    #endregion
}

/*
 * Turns overscroll on the ScrollRect of the same object into refresh and load-more requests.
 * OnDrag reads verticalNormalizedPosition: above 1.1 (pulled past the top) it arms a refresh, and
 * below -0.1 (pulled past the bottom) it arms a load unless the end was reached. OnEndDrag fires
 * the armed callback once and clears the state. Init supplies the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDiscoveryScrollEvent : MonoBehaviour , IDragHandler , IEndDragHandler 
{
    [SerializeField]
    private Text topTip;
    [SerializeField]
    private Text bottomTip;

    public enum DragEventType
    {
        NULL = 0,
        REFEVENT,
        ADDEVENT,
    }

    private ScrollRect scrollRect;

    private Callback _refreshEvent;
    private Callback _addNewEvent;

    private bool _addToTheEnd = false;

    private DragEventType _eventType = DragEventType.NULL;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();

        // Removes this component when there is no ScrollRect, so the drag handlers never read a
        // null scrollRect.
        if(scrollRect == null)
        {
            Destroy(this);
        }
    }

    public void Init(Callback refEvent , Callback addEvent)
    {
        _refreshEvent = refEvent;
        _addNewEvent = addEvent;
    }

    /// <summary>
    /// Once set, the bottom branch of OnDrag is skipped, so no further load requests are armed.
    /// </summary>
    public void AddToTheEnd(bool value)
    {
        _addToTheEnd = value;
        bottomTip.text = "我是有底线的";
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Positions above 0, including top overscroll, go here; 0 and below go to the bottom
        // branch. For example, 1.15 arms a refresh and 0.5 disarms it.
        if (scrollRect.verticalNormalizedPosition > 0f)
        {
            if(scrollRect.verticalNormalizedPosition > 1.1)
            {
                topTip.text = "释放刷新";

                // A refresh is armed only when a refresh callback was supplied.
                if (_refreshEvent != null)
                {
                    _eventType = DragEventType.REFEVENT;
                }
            }
            else
            {
                topTip.text = "下拉刷新";
                _eventType = DragEventType.NULL;
            }
        }
        else if (!_addToTheEnd)
        {
            // For example, -0.2 arms a load and -0.05 disarms it.
            if (scrollRect.verticalNormalizedPosition < -0.1)
            {
                bottomTip.text = "释放加载更多";

                if (_addNewEvent != null)
                {
                    _eventType = DragEventType.ADDEVENT;
                }
            }
            else
            {
                bottomTip.text = "加载更多";
                _eventType = DragEventType.NULL;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if(_eventType == DragEventType.REFEVENT)
        {
            if(_refreshEvent != null)
            {
                _refreshEvent();
            }
        }
        else if (_eventType == DragEventType.ADDEVENT)
        {
            if(_addNewEvent != null)
            {
                _addNewEvent();
            }
        }
        // Cleared after every drag, so each arming fires at most one callback.
        _eventType = DragEventType.NULL;
    }
}

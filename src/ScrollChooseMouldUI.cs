/*
 * Pages a horizontal ScrollRect through a list of normalized stop positions. Init starts a
 * coroutine that measures the content's children and fills _valueList. After that, the Last and
 * Next buttons and the direction of a finished drag step _currentPage through the list with
 * wraparound, set _goalPos and raise OnAnyBtnClick. While the owner keeps the component resumed,
 * onUpdate runs from CoroutineManager and nudges the scroll position toward _goalPos until it
 * snaps there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;

public class ScrollChooseMouldUI : MonoBehaviour,IBeginDragHandler,IEndDragHandler
{
    [SerializeField]
    private Button LastBtn;
    [SerializeField]
    private Button NextBtn;

    /// <summary>
    /// Page size that IEInit uses to pick which children become stops. With 5, these are the child
    /// at index 9 and those at 15, 20 and so on.
    /// </summary>
    public int MaxNumPerPage = 5;
    /// <summary>
    /// Change in normalized position per update while moving. From 0 toward a goal of 1, the snap
    /// happens on the 31st update, once the position passes 0.9.
    /// </summary>
    private float _smothSpeed = 0.03f;

    private ScrollRect _scrollRect;

    /// <summary>
    /// Normalized x stop positions. The list is null until IEInit runs, and both click handlers
    /// index it, so they need Init to have finished.
    /// </summary>
    private List<float> _valueList;

    private int _currentPage;

    private bool _isBeginMove;

    private float _beginPos;
    private float _goalPos;

    public Callback OnAnyBtnClick;

    private void Awake()
    {
        LastBtn.onClick.AddListener(OnLastClick);
        NextBtn.onClick.AddListener(OnNextClick);

        _scrollRect = gameObject.GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Must be paired with OnPaush. Each extra call adds another subscription, so onUpdate would
    /// then run more than once per frame.
    /// </summary>
    public void OnResume()
    {
        //注册每帧执行的委托
        CoroutineManager.Instance.onUpdate += onUpdate;
    }
    public void OnPaush()
    {
        //暂停则移除委托
        CoroutineManager.Instance.onUpdate -= onUpdate;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        _beginPos = _scrollRect.normalizedPosition.x;
    }
    /// <summary>
    /// A drag that ends right of where it began pages forward, and one that ends left pages back.
    /// An unmoved drag does nothing. Both paging paths also raise OnAnyBtnClick.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float pos = _scrollRect.normalizedPosition.x;
        if(pos > _beginPos)
        {
            OnNextClick();
        }
        if(pos < _beginPos)
        {
            OnLastClick();
        }
    }
    private void OnLastClick()
    {
        _isBeginMove = true;
        _currentPage--;

        // Stepping back from page 0 lands on index 1.
        if(_currentPage < 0)
        {
            _currentPage = 1;
        }
        _goalPos = _valueList[_currentPage];
        if(OnAnyBtnClick != null)
        {
            OnAnyBtnClick();
        }
    }
    private void OnNextClick()
    {
        _isBeginMove = true;
        _currentPage++;
        if (_currentPage > _valueList.Count - 1)
        {
            _currentPage = 0;
        }
        _goalPos = _valueList[_currentPage];
        if (OnAnyBtnClick != null)
        {
            OnAnyBtnClick();
        }
    }
    public void Init()
    {
        //计算位置值
        StartCoroutine(IEInit());
    }

    private System.Collections.IEnumerator IEInit()
    {
        // Waiting one fixed update gives the grid layout a chance to place children instantiated
        // just before Init, whose local positions are read below.
        yield return new WaitForFixedUpdate();
        _currentPage = 0;
        _valueList = new List<float>();
        int curePageCount = MaxNumPerPage;

        // The content is the first child of the ScrollRect's first child. Its full width divides
        // each child's x, turning positions into fractions of the content.
        Transform container = _scrollRect.gameObject.transform.GetChild(0).GetChild(0);
        float cellwitdh = container.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < container.childCount; i++)
        {
            Vector3 pos = container.GetChild(i).transform.localPosition;
            float width = pos.x;
            if (i == container.childCount - 1)
            {
                width += container.GetChild(i).GetComponent<RectTransform>().rect.width;
            }
            // Example with MaxNumPerPage 5 and 11 children: entries come from child 0, child 9
            // (its x minus its width) and child 10 (its x plus its width), giving three pages.
            // Only the first and last values are floored to whole numbers.
            if (i == 0 || i == container.childCount - 1)
            {
                _valueList.Add(Mathf.FloorToInt(width / cellwitdh));
            }
            else
            {
                if (curePageCount * 2 == i + 1)
                {
                    width -= container.GetChild(i).GetComponent<RectTransform>().rect.width;
                    _valueList.Add(width / cellwitdh);
                }
                if (i > curePageCount * 2 && i % curePageCount == 0)
                {
                    width -= container.GetChild(i).GetComponent<RectTransform>().rect.width;
                    _valueList.Add(width / cellwitdh);
                }
            }
        }
        yield return new WaitForSeconds(0.3f);
        // After a further 0.3 seconds, the view jumps straight to the first stop.
        _scrollRect.horizontalNormalizedPosition = _valueList[0];
    }

    private void onUpdate()
    {
        if (_isBeginMove)
        {
            float pos = 0;
            // Direction depends only on the target page. Page 1 moves right by _smothSpeed per
            // call, and every other page moves left.
            if(_currentPage == 1)
            {
                pos = _scrollRect.normalizedPosition.x + _smothSpeed;
            }
            else
            {
                pos = _scrollRect.normalizedPosition.x - _smothSpeed;
            }
            _scrollRect.horizontalNormalizedPosition = pos;

            // Within 0.1 of the goal, the position snaps to it exactly and movement stops.
            if (Mathf.Abs(pos - _goalPos) < 0.1f)
            {
                _scrollRect.horizontalNormalizedPosition = _goalPos;
                _isBeginMove = false;
            }
        }
    }

    /// <summary>
    /// Returns the stop at or below endPos whose next stop lies above it, or 0 otherwise. For
    /// example, stops [0, 0.5, 1] with endPos 0.7 give 0.5.
    /// </summary>
    private float GetGoalPos(float endPos)
    {
        for (int i = 0; i < _valueList.Count - 1; i++)
        {
            if (_valueList[i] <= endPos && _valueList[i + 1] > endPos)
            {
                return _valueList[i];
            }
        }
        return 0;
    }
}

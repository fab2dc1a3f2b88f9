/*
 * Snaps a vertical scroll view to the nearest of three stops (top, middle, bottom) when the mouse
 * or touch is released, then eases toward that stop every frame while nothing is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollAboutUs : MonoBehaviour
{
    private ScrollRect _scrollRect;
    public Scrollbar ScrollBar;
    private bool _isDrag;
    private List<float> _pageArr;
    private float _prPosY;
    private float _targetPos = 1;
    // Use this for initialization
    void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
        _pageArr = new List<float>() { 1, 0.5f, 0 };
    }

    void OnEndDrag()
    {
        var verticalNormalizedPosition = _scrollRect.verticalNormalizedPosition;
        var min = 1f;
        var temp = 0;
        for (int i = 0; i < _pageArr.Count; i++)
        {
            // Example: released at 0.3, the distances are 0.7, 0.2 and 0.3, so the middle stop 0.5
            // wins.
            var value = Mathf.Abs(verticalNormalizedPosition - _pageArr[i]);
            if (value < min)
            {
                min = value;
                temp = i;
            }
        }
        _targetPos = _pageArr[temp];
        _isDrag = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isDrag && Input.GetMouseButtonUp(0))
        {
            OnEndDrag();
        }

        if (!_isDrag && !Input.GetMouseButton(0))
        {
            // Each frame moves a tenth of the remaining gap; for example, going from 0.3 toward
            // 0.5 gives 0.32.
            var value = Mathf.Lerp(_scrollRect.verticalNormalizedPosition, _targetPos, 0.1f);
            _scrollRect.verticalNormalizedPosition = value;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _prPosY = _scrollRect.verticalNormalizedPosition;
            _isDrag = true;
        }
    }
}

/*
 * Snaps a date column to whole rows when a drag ends: a negative offset clamps to zero, and the
 * vertical position rounds to the nearest multiple of the cell height.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DateGrid : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    public GridLayoutGroup Grid;
    public void OnBeginDrag(PointerEventData aEventData)
    {
        Vector2 anchoredPosition = Grid.GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        Vector2 anchoredPosition = Grid.GetComponent<RectTransform>().anchoredPosition;
        var x = anchoredPosition.x;
        var y = anchoredPosition.y;

        if(y < Grid.cellSize.y*0)
        {
            y = Grid.cellSize.y * 0;
        }

        // Math.Round rounds halves to even, so with 80-unit cells 120 gives 1.5 and lands on 160,
        // while 40 gives 0.5 and lands on 0.
        var tempY = (int)Math.Round(y / Grid.cellSize.y);
        y = Grid.cellSize.y * tempY;
        Grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }

    public void OnDrag(PointerEventData aEventData)
    {
    }
}

/*
 * Pages the garage's row of cars: the content follows a horizontal drag, and the drag's end
 * scrolls to the next or previous page (or back to the same one) at ScrollToPageSpeed pages a
 * second. OnBeginScroll(from, to) is raised when a scroll to another page starts and
 * OnEndScroll(page, from) when it settles.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopCarScroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<int, int> OnBeginScroll = delegate { };
    public event Action<int, int> OnEndScroll = delegate { };

    public Transform content;
    public float pageWidth = 500f;
    /// <summary>Content x that centres page 0.</summary>
    public float firstPageX = 750f;
    public int pageCount = 5;
    public float ScrollToPageSpeed = 3f;
    /// <summary>Part of a page a drag must cover to turn it.</summary>
    public float dragThreshold = 0.1f;

    public int currentPage;
    public bool interactable = true;

    bool dragging;
    bool scrolling;
    int fromPage;
    float startX;
    float progress;

    public void MakeInteractable(bool enable)
    {
        interactable = enable;
    }

    public void ForceScrollToPage(int page)
    {
        scrolling = false;
        currentPage = page;
        SetX(PageX(page));
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A disabled behaviour gets no drag events in the engine.
        dragging = enabled && interactable && !scrolling;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragging)
            SetX(content.localPosition.x + eventData.delta.x);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;
        dragging = false;

        float moved = content.localPosition.x - PageX(currentPage);
        int page = currentPage;
        if (moved < -pageWidth * dragThreshold)
            page++;
        else if (moved > pageWidth * dragThreshold)
            page--;

        ScrollTo(Mathf.Clamp(page, 0, pageCount - 1));
    }

    void ScrollTo(int page)
    {
        fromPage = currentPage;
        currentPage = page;
        startX = content.localPosition.x;
        progress = 0;
        scrolling = true;
        if (page != fromPage)
            OnBeginScroll(fromPage, page);
    }

    void Update()
    {
        if (!scrolling)
            return;

        progress += Time.deltaTime * ScrollToPageSpeed;
        SetX(Mathf.Lerp(startX, PageX(currentPage), progress));
        if (progress >= 1f)
        {
            scrolling = false;
            if (currentPage != fromPage)
                OnEndScroll(currentPage, fromPage);
        }
    }

    float PageX(int page)
    {
        return firstPageX - page * pageWidth;
    }

    void SetX(float x)
    {
        var p = content.localPosition;
        content.localPosition = new Vector3(x, p.y, p.z);
    }
}

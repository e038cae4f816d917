/*
 * Turns a ScrollRect into a pager that settles its content on whole pages of pageSize along one
 * axis. Start reads the axis flags and derives the page count from the content size. PointerDown
 * and PointerUp time a touch and decide between a tap (advance one page), a fast swipe (one page
 * against the drag direction) and a slow drag (nearest page). Moves run as coroutines that ease
 * content.localPosition. Page changes raise PageChanged. During a touch and during each snap, a
 * labelled CameraController request is held and then released under the same label.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;

public class PagingScrollView : MonoBehaviour {
	
	public Vector2 pageSize;

	[HideInInspector]
	public int currentPage;
	[HideInInspector]
	public int pages;

	[Range(0, 1)] 
	public float snapDuration = 0.25f;
	
	/// <summary>
	/// Pointer travel, in pixels, below which a release counts as a tap.
	/// </summary>
	private float scrollClickDistance = 20f;
	/// <summary>
	/// Measured in pixels per DateTime tick (100 ns), so 0.00002 equals 200 pixels per second.
	/// </summary>
	private float swipeVelocity = 0.00002f;
	
	private ScrollRect scrollRect;
	private bool horizontal, vertical;
	
	private Vector3 startMouse;
	private long startTime;

	private CameraController cameraController;

	public event Action<int> PageChanged;

	// Use this for initialization
	public void Start () {
		cameraController = Camera.main.GetComponent<CameraController>();
		scrollRect = GetComponent<ScrollRect>();
		// With free movement and no inertia the drag follows the finger, and PointerUp alone
		// decides where the content settles.
		scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		scrollRect.inertia = false;
		scrollRect.content.localPosition = Vector3.zero;
		horizontal = scrollRect.horizontal;
		vertical = scrollRect.vertical;
		currentPage = 0;
		// The page count comes from the content size along the scrolling axis. For example,
		// 1920 / 640 gives 3 pages.
		pages = (int)Mathf.Round(vertical ? scrollRect.content.sizeDelta.y / pageSize.y : scrollRect.content.sizeDelta.x / pageSize.x);
		
		if (horizontal && vertical) Debug.LogWarning("ScrollRect has both horizontal and vertical scrolling enabled. Please pick one!");
	}

	public void ScrollRectChanged(Vector2 position)
	{

	}

	public void PointerDown(BaseEventData data)
	{
		startMouse = Input.mousePosition;
		startTime = DateTime.Now.Ticks;
		cameraController.NeedUpdates("paging-pointer-down");
	}

	public void PointerUp(BaseEventData data)
	{
		var pos = scrollRect.content.localPosition;
		var target = Vector3.zero;
		var distance = Vector3.Distance(startMouse, Input.mousePosition);
		var elapsed = DateTime.Now.Ticks - startTime;
		// For example, 300 pixels in 0.5 s (5,000,000 ticks) gives 0.00006, which is above
		// swipeVelocity, so it counts as a swipe.
		var velocity = distance / elapsed;
		
		// A tap goes through GoToPage, which clamps, so a tap on the last page changes nothing and
		// raises no event.
		if (distance < scrollClickDistance) NextPage();
		else
		{
			if (velocity > swipeVelocity)
			{
				var mouseDelta = Input.mousePosition - startMouse;
				if (horizontal)
				{
					// Dragging left (negative x) moves to the next page and dragging right to the
					// previous one, clamped to 0..pages-1.
					currentPage -= System.Math.Sign(mouseDelta.x);
					currentPage = Mathf.Min(pages-1, currentPage);
					currentPage = Mathf.Max(0, currentPage);
					// Content moves to the negative page offset; for example, page 2 with a
					// pageSize.x of 640 targets x = -1280.
					target.x = -pageSize.x * currentPage;
				}
				else if (vertical)
				{
					currentPage -= System.Math.Sign(mouseDelta.y);
					currentPage = Mathf.Min(pages-1, currentPage);
					currentPage = Mathf.Max(0, currentPage);
					target.y = -pageSize.y * currentPage;
				}
			}
			else if (horizontal)
			{
				// A slow drag snaps to the nearest page, clamped like a swipe, so content dragged
				// past either end snaps back to the first or last page.
				currentPage = (int)Mathf.Round(-pos.x / pageSize.x);
				// For example, content at x = -1000 with 640-wide pages gives 1.56, which rounds
				// to page 2.
				currentPage = Mathf.Min(pages-1, currentPage);
				currentPage = Mathf.Max(0, currentPage);
				target.x = -pageSize.x * currentPage;
			}
			else if (vertical)
			{
				currentPage = (int)Mathf.Round(-pos.y / pageSize.y);
				currentPage = Mathf.Min(pages-1, currentPage);
				currentPage = Mathf.Max(0, currentPage);
				target.y = -pageSize.y * currentPage;
			}
			
			// Unlike GoToPage, this path snaps and raises PageChanged even when the page stays the
			// same. PageChanged is invoked directly, so it needs at least one subscriber.
			StartCoroutine(SnapToPosition(target));
			PageChanged(currentPage);
		}

		// Releases the request that PointerDown took under the same label.
		cameraController.NoUpdates("paging-pointer-down");
	}

	/// <summary>
	/// The page is clamped to 0..pages-1. If it equals currentPage, nothing happens and no event is
	/// raised; otherwise the content jumps there or animates.
	/// </summary>
	public void GoToPage(int page, bool animated = false){
		var target = Vector3.zero;
		page = Mathf.Min(pages-1, page);
		page = Mathf.Max(0, page);

		if(page != currentPage)
		{
			currentPage = page;
			if (horizontal)
			{
				target.x = -pageSize.x * currentPage;
			}
			else if (vertical)
			{
				target.y = -pageSize.y * currentPage;
			}
		
			if(animated)
			{
				StartCoroutine(SnapToPosition(target));
			}
			else
			{
				scrollRect.content.localPosition = target;
			}

			PageChanged(currentPage);
		}
	}

	public void NextPage(){
		this.GoToPage(currentPage + 1, true);
	}
	
	private IEnumerator SnapToPosition(Vector3 targetPosition)
	{
		cameraController.NeedUpdates("paging-scroll-snap");

		// The curve eases from the current content position to the target on the scroll axis. The
		// other axis is written as 0 on every frame.
		AnimationCurve animationCurvle = horizontal ? 
											AnimationCurve.EaseInOut(0, scrollRect.content.localPosition.x, snapDuration, targetPosition.x) : 
											AnimationCurve.EaseInOut(0, scrollRect.content.localPosition.y, snapDuration, targetPosition.y);

		float time = 0;
		// With snapDuration 0 the loop never runs and the content is not moved.
		while(time < snapDuration)
		{
			time += Time.deltaTime;
			
			float pos = animationCurvle.Evaluate(time);
			scrollRect.content.localPosition = horizontal ? new Vector3(pos, 0) : new Vector3(0, pos);
			
			yield return null;			
		}		

		cameraController.NoUpdates("paging-scroll-snap");
	}
}

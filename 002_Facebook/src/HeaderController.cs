/*
 * Drives the header bar: the animated back button, the Escape key and a brain-size info panel. A
 * back press goes to the one registered IBackButtonCallback when there is one, and otherwise to
 * the active ViewController to pop a view or close a modal. ShowBrainSwipe stores two sizes and
 * registers a "header-swipe" request with CameraController so the swipe animates at full frame
 * rate. ShowBrainSizeInfo passes those sizes to a new BrainSizeInfo panel, and DelayedSwipeOut
 * releases the request after the swipe-out clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;

public class HeaderController : MonoBehaviour {

	public UnityEngine.Object brainSizeInfo;

	public Button backButton;

	public RectTransform leftNavItem;

	private bool backButtonEnabled;

	private GameObject brainInfoCanvas = null;

	private IBackButtonCallback backButtonCallback = null;

	private int previousBrainSize = -1, newBrainSize = -1;

	public static HeaderController GetHeaderController(){
		GameObject header = GameObject.FindGameObjectWithTag ("Header");
		return header.GetComponentInChildren<HeaderController> ();
	}

	public void StarParticlesTrigger() {
	}
	
	System.Collections.IEnumerator DelayedSwipeOut()
	{
		yield return new WaitForSeconds(2.5f);
		GetComponent<Animation>().Play("BrainSwipeOut");
		// Waits the full clip length so the update request is released only after the swipe-out
		// has played.
		yield return new WaitForSeconds(GetComponent<Animation>()["BrainSwipeOut"].length);
		Camera.main.GetComponent<CameraController>().NoUpdates( "header-swipe" );
	}

	void Start () {
		EnableBackButton( ViewController.activeViewController.useBackButton );


		if (!backButtonEnabled){
			// EnableBackButton plays no clip when the button starts disabled, so it is placed at x
			// -118 directly.
			backButton.transform.localPosition = new Vector3( -118, backButton.transform.localPosition.y , 0 );
		}	
		
		backButton.onClick.AddListener (() => {
			BackButtonPressed();
		});
	}

	void Update(){
		// On Android the hardware back key arrives as Escape, so it takes the same path as the
		// on-screen button.
		if( Input.GetKeyDown( KeyCode.Escape )){
			BackButtonPressed();
		}
	}

	public void BackButtonPressed(){
		Debug.Log ("----------------Backbutton pressed");
		if (backButtonCallback == null) {
			ViewController.activeViewController.PopViewOrCloseModal ();
		} else {
			backButtonCallback.OnBackButtonPressed();
		}	
	}
	
	public void EnableBackButton( bool enable ){
		
		// A clip plays only when the state changes; repeated calls with the same value animate
		// nothing.
		if ( enable && !backButtonEnabled) {
			GetComponent<Animation>().Play("BackButtonIn");
		} else if (!enable && backButtonEnabled) {
			GetComponent<Animation>().Play("BackButtonOut");
		}
		backButtonEnabled = enable;
	}

	public void ShowBrainSizeInfo( ){
        // Keeps at most one info panel under the header.
        if (brainInfoCanvas)
            Destroy(brainInfoCanvas);

	    brainInfoCanvas = (GameObject) Instantiate(brainSizeInfo, Vector3.zero, Quaternion.identity);
        RectTransform rtrBrainInfo = (RectTransform)brainInfoCanvas.transform;
        // Passing false keeps local layout rather than world position, and the anchors below
        // stretch the panel over the whole header.
        rtrBrainInfo.SetParent(transform, false);

        //Fix the anchors
        rtrBrainInfo.pivot = Vector2.zero;
        rtrBrainInfo.anchorMin = Vector2.zero;
        rtrBrainInfo.anchorMax = Vector2.one;
        rtrBrainInfo.position = Vector3.zero;
        rtrBrainInfo.sizeDelta = (Vector2)Vector3.zero;

        BrainSizeInfo bsi = brainInfoCanvas.GetComponentInChildren<BrainSizeInfo>();
        bsi.ShowBrainSizeInfo(previousBrainSize, newBrainSize);

		StartCoroutine("DelayedSwipeOut");
	}

	public void ShowBrainSwipe(){
		// BrainSizeInfo receives -1 for both sizes when the swipe is started without sizes.
		previousBrainSize = -1;
		newBrainSize = -1;
		Camera.main.GetComponent<CameraController>().NeedUpdates( "header-swipe" );
		GetComponent<Animation>().Play("BrainSwipeIn");
	}

	public void ShowBrainSwipe( int previousBrainSize, int newBrainSize ){
		this.previousBrainSize = previousBrainSize;
		this.newBrainSize = newBrainSize;
		Camera.main.GetComponent<CameraController>().NeedUpdates( "header-swipe" );
		GetComponent<Animation>().Play("BrainSwipeIn");
	}

	public void RegisterBackButtonCallback(IBackButtonCallback callback){
		if( callback != null ){
			// Only one callback is held, so registering again replaces it;
			// UnRegisterBackButtonCallback restores the default pop behaviour.
			backButtonCallback = callback;
		}else{
			Debug.LogError ("Tried to register a null back button callback!");
			throw new UnityException();
		}
	}
	
	public void UnRegisterBackButtonCallback(){
		backButtonCallback = null;
	}

	public void AllowInteraction( bool allow ){
		CanvasGroup group = GetComponent<CanvasGroup>();
		if( allow ) {
			group.interactable = true;
			group.blocksRaycasts = true;
		}else {
			group.interactable = false;
			group.blocksRaycasts = false;
		}

	}

}

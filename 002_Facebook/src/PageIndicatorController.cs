/*
 * Builds a row of dot images under this transform, one per page, and gives the dot of the current
 * page the active sprite. Init must run before SetActivePage, because it allocates the indicator
 * array and sets pageCount, which both GetOffset and SetActivePage read.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIndicatorController : MonoBehaviour {

	public Sprite indicatorSpriteDefault;
	public Sprite indicatorSpriteActive;
	public int indicatorSize;
	public int padding;

	private int pageCount;
	private GameObject[] indicators;

		// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int pageCount){
		indicators = new GameObject[pageCount];
		this.pageCount = pageCount;
		for(int i = 0; i < pageCount; i++)
		{
			GameObject indicator = new GameObject();
			RectTransform rectTransform = indicator.AddComponent<RectTransform>();
			Image image = indicator.AddComponent<Image>();
			image.sprite = indicatorSpriteDefault;

			rectTransform.SetParent(this.transform, false);

			rectTransform.position = Vector3.zero;
			rectTransform.localPosition = new Vector3(GetOffset(i), 0, 0);
			rectTransform.sizeDelta = new Vector2(indicatorSize, indicatorSize);

			indicators[i] = indicator;
		}
	}

	private float GetOffset(int index)
	{
		// For 3 pages, indicatorSize 20 and padding 10, the start is -45, so dot 0 sits at -35,
		// dot 1 at -5 and dot 2 at 25. indicatorSize/2 is integer division, so a size of 21 adds
		// 10.
		float totalSizeIndicatorsAndPadding = -(pageCount * (indicatorSize + padding))/2.0f;
		float posIndex = index * indicatorSize;
		float posOfIndex = totalSizeIndicatorsAndPadding + posIndex + (indicatorSize/2) + (padding * index);
		return posOfIndex;
	}

	public void SetActivePage(int activePage)
	{
		for(int i = 0; i < pageCount; i++)
		{
			Image indicatorImage = indicators[i].GetComponent<Image>();
			// An activePage outside 0..pageCount-1 leaves every dot on the default sprite.
			if(i == activePage)
			{
				indicatorImage.sprite = indicatorSpriteActive;
			}
			else
			{
				indicatorImage.sprite = indicatorSpriteDefault;
			}
		}
	}
}

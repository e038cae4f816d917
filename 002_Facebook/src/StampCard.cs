/*
 * Builds a grid of stamp slots that fits this RectTransform and animates stamps flying from a
 * level cell into free slots. Awake creates a fixed pool of nine slot prefabs plus one hint slot.
 * UpdateCard lays them out from the slot and stamp counts in ChallengeDataManager and returns a
 * height for the calling view. AnimateStampsToCard fills the free slots, and when the card is full
 * it slides the card out and back in empty, then calls itself again with any stamps left over. It
 * relies on the numStampsOnCard and totalNrOfSlots values from the last UpdateCard. The hint count
 * from StampsConverted is shown in a snackbar when a full card is swapped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using Fenlera;
using Syreza;


public class StampCard : MonoBehaviour
{
	public RectTransform topRect;
	public GameObject slotPrefab;
	public GameObject stampCardBG;
	public Text title;
	public Sprite bigBrain;

	List<GameObject> slots;	// All slots where stamps could be placed at game launch
	Vector2 cardsSize;
	Vector2 slotSize;

	int totalNrOfSlots;
	int numStampsOnCard;
	int hintsReceived;

	/// <summary>
	/// Together with the hint slot, the pool holds ten entries; UpdateCard skips any grid index
	/// past them.
	/// </summary>
	int slotPoolSize = 9;
	int padding = 2;
	int rowPadding = 28;
	int margin = 36;


	void Awake()
    {
		slots = new List<GameObject>();
		// Init runs in Awake, so the slots exist before the view controller's first UpdateCard
		// call.
		Init();
    }


	void Start()
	{
		MasterCommander.Instance.ChallengeDataManager.StampsConverted += StampsConverted;
	}

	void OnDestroy()
	{
		// The live data manager is looked up, as Instance would make a new one during shutdown.
		ChallengeDataManager challengeDataManager = FindObjectOfType<ChallengeDataManager>();
		if (challengeDataManager != null)
		{
			challengeDataManager.StampsConverted -= StampsConverted;
		}
	}
    

	public void Init()
    {
		Debug.Log("********** number of stamps: " + MasterCommander.Instance.ChallengeDataManager.GetNumStampForUser());

		for (int i = 0; i < slotPoolSize; ++i)
		{
			GameObject slotObj = Instantiate(slotPrefab, Vector2.zero, Quaternion.identity);
			slotObj.transform.localPosition = slotObj.transform.position = Vector2.zero;
			// With worldPositionStays false, the zeroed local position is kept under the card
			// background.
			slotObj.transform.SetParent(stampCardBG.transform, false);
			slots.Add(slotObj);
			slotObj.SetActive(false);
		}

		// The hint slot is added after the pooled slots, so it sits at index 9.
		GameObject hintSlot = (GameObject)Instantiate(Resources.Load("Prefabs/DailyChallenge/SlotHints"), Vector2.zero, Quaternion.identity);
		hintSlot.transform.localPosition = hintSlot.transform.position = Vector2.zero;
		hintSlot.transform.SetParent(stampCardBG.transform, false);
		slots.Add(hintSlot);

		hintSlot.SetActive(false);
	}


	public int UpdateCard()
	{
		Vector2 realSize = ((RectTransform)transform).GetRealSizeForRectTransform();

		cardsSize = new Vector2(realSize.x - 2 * margin, realSize.y - 2 * margin);

		totalNrOfSlots = MasterCommander.Instance.ChallengeDataManager.GetNumStampSlots();
		int numStamps = MasterCommander.Instance.ChallengeDataManager.GetNumStampForUser();
		numStampsOnCard = numStamps;

		// A slot is one fifth of the inner width. For a real width of 1000, cardsSize.x is 928,
		// the width is (928-72)/5 = 171.2, and slotsPerRow is 928/171 = 5.
		float width = (cardsSize.x - 2 * margin) / 5;
		slotSize = new Vector2(width, width);
		int slotsPerRow = (int)cardsSize.x / (int)slotSize.x;

		// For 10 slots and 5 per row, CreateGrid returns (5, 2).
		Vector2 gridSize = CreateGrid(totalNrOfSlots, slotsPerRow);

		// Continuing the example, the height is (171.2+28)*2+72 = 470.4. Since 1000/470.4 is more
		// than 2, the height becomes 500, so the card is never more than twice as wide as it is
		// tall.
		cardsSize = new Vector2(cardsSize.x, (slotSize.y + rowPadding) * gridSize.y + 2 * margin);

		float widthByCurrentHeight = cardsSize.x + margin * 2;
		if (widthByCurrentHeight / cardsSize.y > 2)
		{
			cardsSize.y = widthByCurrentHeight / 2;
		}

		// Row height is (500-72)/2 = 214 in the example; stamps still take their size from
		// slotSize.x below.
		slotSize.y = (cardsSize.y - 2 * margin) / gridSize.y;

		((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cardsSize.y);

		int rows = (int)gridSize.y;
		int slotsInRow = (int)gridSize.x;

		// Column spacing is an integer: 928/5 = 185, so slot 0 is centred at x = 36+0.5*185 =
		// 128.5.
		int gap = (int)cardsSize.x / slotsInRow;

		Vector2 stampSize = new Vector2(slotSize.x - 2 * padding, slotSize.x - 2 * padding);

		for (int curRow = 0; curRow < rows; ++curRow)
		{
			for (int curSlot = 0; curSlot < slotsInRow; ++curSlot)
			{
				int slotIndex = curRow * slotsInRow + curSlot;

				if (slotIndex >= slots.Count)
				{
					continue;
				}

				GameObject slotObj = slots[slotIndex];

				slotObj.SetActive(true);

				RectTransform slotRect = (RectTransform)slotObj.transform;
				slotRect.sizeDelta = stampSize;

				StampCardSlot slotScript = slotObj.GetComponent<StampCardSlot>();
				slotScript.title.text = string.Empty;

				if (ThemeManager.currentLayoutType == ThemeLayoutType.Valentine)
				{
					// This colours the card's own title, not the slot titles.
					title.color = new Color(0.05f, 0.13f, 0.15f);
				}

				int hintPerSlot = MasterCommander.Instance.ChallengeDataManager.GetNumHintsForStampSlot(slotIndex);
				slotScript.SetHintsReward(hintPerSlot);


				// Slots are filled in order: every index below the user's stamp count shows a
				// stamp.
				if (slotIndex < numStamps)
				{
					slotScript.SetStamp(true);
				}
				else
				{
					slotScript.SetStamp(false);
				}

				// y counts downward from the top edge, so rows get more negative.
				Vector2 pos = new Vector2(margin + (curSlot + 0.5f) * gap, -margin - (curRow + 0.5f) * slotSize.y);
				slotRect.anchoredPosition = pos;
			}
		}

		Vector2 newSize = ((RectTransform)transform).GetRealSizeForRectTransform();
		// ChallengeViewController uses this value as the scroll view's top offset.
		return (int)(((RectTransform)transform).anchoredPosition.y - newSize.y);
	}
    

	public void RemoveAllStamps()
	{
		foreach (GameObject slotObj in slots)
		{
			StampCardSlot slotScript = slotObj.GetComponent<StampCardSlot>();
			slotScript.SetStamp(false);
		}

		// The counter is reset so the next batch of stamps starts at slot 0.
		numStampsOnCard = 0;
	}


	ChallengeLevelCell GetProviderCell(List<GameObject> stamps)
	{
		ChallengeLevelCell cell = null;

		if (stamps.Count > 0)
		{
			GameObject stamp = stamps[0];
			// The cell is looked up before AnimateStamps reparents the stamps into slots; after
			// that, the stamps no longer sit under the cell.
			ChallengeLevelCell cellScript = stamp.GetComponentInParent<ChallengeLevelCell>();
			if (cellScript != null)
			{
				cell = cellScript;
			}
		}

		return cell;
	}


	public void AnimateStampsToCard(List<GameObject> stamps, bool first = true)
	{
		ChallengeLevelCell providerCell = GetProviderCell(stamps);
		int numStamps = stamps.Count;
		List<GameObject> stampsForThisCard = null;

		// Example: with 10 slots, 8 stamps already on the card and 5 new stamps, the total is 13,
		// so 2 stamps go on this card and 3 are kept for the next one.
		int totalNumStamps = numStamps + numStampsOnCard;
		if (totalNumStamps > totalNrOfSlots)
		{
			int myStampsToAnimate = totalNrOfSlots - numStampsOnCard;
			stampsForThisCard = stamps.GetRange(0, myStampsToAnimate);
			stamps = stamps.GetRange(myStampsToAnimate, numStamps - myStampsToAnimate);
		}
		else
		{
			stampsForThisCard = stamps;
			stamps = null;
		}
		
		// The first card waits 0.5 s before its stamps start; follow-up cards wait only 0.05 s.
		float timeForThisCard = AnimateStamps(stampsForThisCard, numStampsOnCard, first ? 0.5f : 0.05f);

		// The check uses >=, so a card that is filled exactly is swapped too.
		if (totalNumStamps >= totalNrOfSlots)
		{
			var seq = DOTween.Sequence();
			seq.AppendInterval(timeForThisCard + 0.5f).OnComplete(() =>
			{
				float timeForReplaceCard = AnimateReplaceFullCard();

				if (stamps != null && stamps.Count > 0)
				{
					var seqNextCard = DOTween.Sequence();
					seqNextCard.AppendInterval(timeForReplaceCard + 0.05f).OnComplete(() =>
					{
						// RemoveAllStamps has run inside the swap sequence by now, so this call
						// starts from an empty card.
						AnimateStampsToCard(stamps, false);
					});
				}
				else
				{
					// All stamps are animated
					if (totalNumStamps == totalNrOfSlots && providerCell != null)
					{
						// All stamps are animated for this level, reset its state
						providerCell.StampAnimationComplete();
						// Clearing the cell stops the later callback from calling
						// StampAnimationComplete a second time.
						providerCell = null;
					}

					var sequence = DOTween.Sequence();
					sequence.AppendInterval(timeForThisCard);
					sequence.AppendCallback(() =>
					{
						UpdateCard();

						if (providerCell != null)
						{
							providerCell.StampAnimationComplete();
						}

						MasterCommander.Instance.NotificationController.AskUserToEnableNotifications();
					});

					sequence.AppendInterval(0.5f);
					sequence.AppendCallback(() =>
					{
						MasterCommander.Instance.ChallengeDataManager.StampAnimationCompleted();
					});
				}
			});
		}
		else
		{
			var sequence = DOTween.Sequence();
			sequence.AppendInterval(timeForThisCard);
			sequence.AppendCallback(() =>
			{
				UpdateCard();

				if (providerCell != null)
				{
					providerCell.StampAnimationComplete();
				}

				MasterCommander.Instance.NotificationController.AskUserToEnableNotifications();
			});

			sequence.AppendInterval(0.5f);
			sequence.AppendCallback(() =>
			{
				MasterCommander.Instance.ChallengeDataManager.StampAnimationCompleted();
			});
		}
	}

	
	/// <summary>
	/// Stamp i goes to slot startIndex+i, so startIndex plus the stamp count must not exceed the
	/// number of slots.
	/// </summary>
	float AnimateStamps(List<GameObject> stamps, int startIndex, float startDelay = 0.5f)
	{
		float maxTime = 0;
		float delayBetweenAnimations = 1.5f;

		for (int i = stamps.Count - 1; i >= 0; --i)
		{
			GameObject stamp = stamps[i];
			GameObject slot = slots[startIndex + i];
			
			Image image = stamp.GetComponent<Image>();
			StampCardSlot script = slot.GetComponent<StampCardSlot>();
			script.AddStampImage(image);

			float scaleBeforeAnim = stamp.transform.localScale.x;
			float scaleAfterAnim = 0.5f;
			// Reparenting keeps the stamp's world position. Its local scale is then set back to
			// the value it had under its old parent.
			stamp.transform.SetParent(slot.transform, true);
			stamp.transform.localScale = Vector3.one * scaleBeforeAnim;

			maxTime = AnimateStamp(stamp, image, script, startDelay + i * delayBetweenAnimations, Vector2.zero, scaleAfterAnim, i);
		}

		// Every AnimateStamp call returns 1.47, so the result is 1.47 + startDelay + 1.5 * count.
		// For two stamps on a first card, that is 1.47+0.5+3 = 4.97 s.
		maxTime += startDelay + delayBetweenAnimations * stamps.Count;

		return maxTime;
	}


	/// <summary>
	/// Returns 0.6+0.7+0.17 = 1.47 s, which covers neither the start delay nor the 0.14 s card
	/// shake.
	/// </summary>
	float AnimateStamp(GameObject stamp, Image image, StampCardSlot slotScript, float delay, Vector2 position, float scale, int order)
	{
		Debug.Log(" >>>>>>>> Animate __1__ stamp STAMP ");
		float growTime = 0.6f;
		float delayBeforeDropping = 0.7f;
		float placeDuration = 0.17f;

		Vector2 topRectReal = Vector2.Scale(topRect.sizeDelta, topRect.localScale);

		Vector2 localStampOffset = Vector2.zero;

		Sequence sequence = DOTween.Sequence();

		// The rise targets world coordinates at half of topRect's scaled width and height.
		Tween moveToTopX = stamp.transform.DOMoveX(topRectReal.x * 0.5f, growTime).SetEase(Ease.OutSine);
		Tween moveToTopY = stamp.transform.DOMoveY(topRectReal.y * 0.5f, growTime).SetEase(Ease.InOutSine);
		Tween growToTop = stamp.transform.DOScale(new Vector2(1.5f, 1.5f), growTime).SetEase(Ease.InOutSine);

		Tween sizeToTarget = stamp.transform.DOScale(new Vector2(0.6f, 0.6f), placeDuration).SetEase(Ease.InSine);
		Tween moveToTarget = stamp.transform.DOLocalMove(position + localStampOffset, placeDuration).SetEase(Ease.InSine);

		Tween cardShake = stampCardBG.transform.DOPunchScale(new Vector3(-0.01f, -0.03f, 0), 0.14f, 10, 0.5f);

		sequence.AppendInterval(delay);
		sequence.AppendCallback(() =>
		{
			// Moving the slot and the stamp to the end of their sibling lists draws them above the
			// other slots while the stamp flies.
			slotScript.gameObject.transform.SetAsLastSibling();
			stamp.transform.SetAsLastSibling();
		});

		sequence.Append(moveToTopX);
		sequence.Join(moveToTopY);
		sequence.Join(growToTop);

		sequence.AppendInterval(delayBeforeDropping);
		sequence.AppendCallback(() =>
		{
			// The particles run 0.05 s shorter than the drop.
			StartCoroutine(slotScript.RunParticles(placeDuration - 0.05f));
		});

		sequence.Append(sizeToTarget);
		sequence.Join(moveToTarget);
		sequence.Append(cardShake);

		return growTime + placeDuration + delayBeforeDropping;
	}


	float AnimateReplaceFullCard()
	{
		float moveDuration = 0.75f;
		float delay = 1.6f;
		Sequence sequence;
		Tween fadeOut;
		Tween fadeIn;

		Vector2 realSize = ((RectTransform)transform).GetRealSizeForRectTransform();
		// The card slides by its own width plus 200, enough to leave its original position
		// completely.
		int screenWidth = (int)realSize.x + 200;

		Vector2 orgPosition = transform.localPosition;

		sequence = DOTween.Sequence();

		fadeOut = transform.DOLocalMoveX(orgPosition.x + screenWidth, moveDuration).SetEase(Ease.InBack);
		fadeIn = transform.DOLocalMoveX(orgPosition.x, moveDuration).SetEase(Ease.OutBack);

		fadeOut.easeOvershootOrAmplitude = fadeIn.easeOvershootOrAmplitude = 1.08f;

		sequence.Append(fadeOut).AppendCallback(() =>
		{
			// After sliding out to the right, the card jumps to the left side, empties its slots
			// and, after 1.6 s, slides back to its original spot. The whole sequence lasts
			// 0.75+1.6+0.75 = 3.1 s.
			transform.localPosition = orgPosition + new Vector2(-screenWidth, 0);
			RemoveAllStamps();

			if (hintsReceived > 0)
			{
				string toastText = MasterCommander.Instance.Localization.GetString("hint_purchase_toast");

				SnackbarData snackbarData = new SnackbarData
				{
					message = string.Format(toastText, hintsReceived)
				};

				Singleton<SnackbarManager>.Instance.Show(snackbarData);
			}

			// Reset so the hint snackbar shows only for the card swap that follows the conversion.
			hintsReceived = 0;
		}).AppendInterval(delay).Append(fadeIn);

		return sequence.Duration();
	}


	/// <summary>
	/// Tries row lengths from maxSlotsPerRow down to maxSlotsPerRow-3 and picks the first one that
	/// divides the slot count evenly. For example, 12 slots give (4, 3), while 7 slots match none
	/// and fall back to (5, 2).
	/// </summary>
	Vector2 CreateGrid(int totalNrOfSlots, int maxSlotsPerRow)
	{
		int maxSteps = 3;
		int currentNumSlotsPerRow = maxSlotsPerRow;

		Vector2 gridSize = new Vector2(maxSlotsPerRow, Mathf.CeilToInt((float)totalNrOfSlots / maxSlotsPerRow));

		for (int i = 0; i <= maxSteps; ++i)
		{
			if (totalNrOfSlots % currentNumSlotsPerRow == 0)
			{
				gridSize = new Vector2(currentNumSlotsPerRow, Mathf.CeilToInt((float)totalNrOfSlots / currentNumSlotsPerRow));
				break;
			}

			currentNumSlotsPerRow--;
		}

		return gridSize;
	}


	void StampsConverted(int hints)
	{
		// Stored until the next full-card swap shows it.
		hintsReceived = hints;
	}
}

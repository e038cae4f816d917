using UnityEngine;
using UnityEngine.UI;
using Syreza;

public class SolvedByController : MonoBehaviour
{

	public Text solvedByLabel;

	public int? currentLevel;
	public int? currentPack;

	/// <summary>
	/// With either argument null, the values are stored and the label is left unchanged.
	/// </summary>
	public void Init(int? currentLevel = null, int? currentPack = null)
	{
		this.currentLevel = currentLevel;
		this.currentPack = currentPack;

		if (currentLevel.HasValue && currentPack.HasValue)
		{
			int solvedCount = MasterCommander.Instance.LevelManager.GetSolvedBy(currentPack.Value, currentLevel.Value);
			// Zero is taken to mean no cached count, so the value is fetched and the label set
			// when the callback runs, if this level is still the one shown.
			if (solvedCount == 0)
			{
				MasterCommander.Instance.LevelManager.GetSolvedBy(currentPack.Value, currentLevel.Value, (count) =>
				{
					if (solvedByLabel != null && this.currentLevel == currentLevel && this.currentPack == currentPack)
						solvedByLabel.text = count.ToString();
				});
			}
			else if (solvedByLabel != null)
			{
				solvedByLabel.text = solvedCount.ToString();
			}
		}
	}

	/// <summary>
	/// Clears the level so a stale pack and level is not kept while hidden.
	/// </summary>
	void OnDisable()
	{
		currentLevel = null;
		currentPack = null;
	}
}

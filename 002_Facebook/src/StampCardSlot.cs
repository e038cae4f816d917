/*
 * Displays one stamp-card slot: either a title or a hint reward count, an optional stamp image,
 * and a timed particle burst. Stamp images are taken from the "Stamps" pool and returned to it, so
 * they are despawned rather than destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PathologicalGames;

public class StampCardSlot : MonoBehaviour
{
	int hintsReward;
	public Image image;
	public Text title;
	public Text hintsText;
	public Text numHintsText;
	Image stampImage = null;
	public GameObject stampPrefab = null;
	public GameObject particleSystem;
	GameObject particleSystemInstance;
	
	int hintReward;
	float extraScale = 1.24f;

	public void SetHintsReward(int reward)
	{
		hintReward = reward;
		// Zero or negative rewards show the title in place of the hint texts.
		if (reward <= 0) {
			title.gameObject.SetActive(true);
			hintsText.gameObject.SetActive(false);
			numHintsText.gameObject.SetActive(false);
		}
		else {
			title.gameObject.SetActive(false);
			hintsText.gameObject.SetActive(true);
			numHintsText.gameObject.SetActive(true);

			hintsText.text = MasterCommander.Instance.Localization.GetString("main_stats_hints").ToUpper();
			numHintsText.text = "" + reward;
			// Only the Valentine layout recolours the hint texts; other layouts keep the colour
			// the texts already have.
			if (ThemeManager.currentLayoutType == ThemeLayoutType.Valentine) {
				hintsText.color = new Color(0.05f, 0.13f, 0.15f);
				numHintsText.color = new Color(0.05f, 0.13f, 0.15f);
			}
		}
	}

	public void SetStamp(bool stamp)
	{
		if (stamp) {
			image.enabled = true;
			// A stamp is spawned only when none is held, so repeated calls keep the existing one.
			if (stampImage == null) {
				AddStampImage();
			}
		}
		else {
			if (stampImage) {
				// Clearing the reference lets the next SetStamp(true) spawn a fresh stamp.
				PoolManager.Pools["Stamps"].Despawn(stampImage.transform);
				stampImage = null;
			}

		}
	}

	public void AddStampImage(Image image = null)
	{
		if (image == null) {
			GameObject stamp;
			// The pooled stamp is parented without keeping its world position, then centred in the
			// slot.
			stamp = PoolManager.Pools["Stamps"].Spawn(stampPrefab).gameObject;
			stamp.name = "Stamp";
			stamp.transform.SetParent(transform, false);
			stamp.GetComponent<Image>().rectTransform.localPosition = Vector2.zero;
			stampImage = stamp.GetComponent<Image>();
		}
		else
		{
			stampImage = null;
			// A supplied image becomes the stamp and is despawned through the pool by a later
			// SetStamp(false).
			stampImage = image;
		}
	}

	public IEnumerator RunParticles(float delay)
	{
		// After an earlier run destroys the instance, Unity's null check is true, so a new
		// instance is created.
		if (particleSystemInstance == null)
		{
			particleSystemInstance = Instantiate(particleSystem, Vector2.zero, Quaternion.identity);
			particleSystemInstance.transform.SetParent(transform);
			particleSystemInstance.transform.position = Vector2.zero;
			particleSystemInstance.transform.localPosition = Vector2.zero;
			particleSystemInstance.transform.localScale = Vector2.one;
		}

		ParticleSystem particles = particleSystemInstance.GetComponent<ParticleSystem>();
		yield return new WaitForSeconds(delay);
		particles.Play();
		// The instance is destroyed three seconds after Play.
		yield return new WaitForSeconds(3f);
		Destroy(particleSystemInstance);
		yield break;
	}
}

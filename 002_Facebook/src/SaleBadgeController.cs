using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sale badge on a store button: the config's label on a coloured background. The mini badge
/// is the background alone; fancy animations pulse it every few seconds.
/// </summary>
public class SaleBadgeController : MonoBehaviour
{
    [SerializeField] private Image m_background;
    [SerializeField] private Text m_label;
    [SerializeField] private ParticleSystem m_particles;

    private const float PulseInterval = 3f;

    public bool useFancyAnimations { get; set; }
    public bool useParticles { get; set; }
    public bool useMiniBadge { get; set; }

    /// <summary>
    /// A literal label wins over the string key, which is shown upper-cased.
    /// </summary>
    public void Init(BadgeConfig badgeConfig)
    {
        m_label.text = !badgeConfig.Label.IsNullOrEmpty()
            ? badgeConfig.Label
            : Singleton<Localization>.Instance.GetUpperCaseString(badgeConfig.LabelKey);
        m_label.gameObject.SetActive(!useMiniBadge);

        if (useParticles)
        {
            m_particles.Play();
        }
        else
        {
            m_particles.Stop();
        }
    }

    public void SetColor(Color color)
    {
        m_background.color = color;
    }

    private void OnEnable()
    {
        InvokeRepeating("Pulse", PulseInterval, PulseInterval);
    }

    private void OnDisable()
    {
        CancelInvoke();
        transform.DOKill();
    }

    private void Pulse()
    {
        if (useFancyAnimations)
        {
            transform.DOPunchScale(Vector3.one * 0.15f, 0.5f, 4, 0.5f);
        }
    }
}

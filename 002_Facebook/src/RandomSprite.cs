/*
 * Sets a random sprite and random flips on a SpriteRenderer, and also runs in edit mode. Mode
 * decides whether this happens once at Start or on every enable. Axes with flipping turned off are
 * reset to unflipped each time.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class RandomSprite : MonoBehaviour
{
    [SerializeField]
    private Mode _mode;

    [SerializeField]
    private bool _flipX;

    [SerializeField]
    private bool _flipY;

    [SerializeField]
    private Sprite[] _sprites;

    private SpriteRenderer _spriteRenderer;

    public SpriteRenderer SpriteRenderer
    {
        // The renderer is fetched on first use, because OnEnable runs before Start.
        get { return _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>()); }
    }

    private void Start()
    {
        if (_mode == Mode.OnStart)
        {
            UpdateSprite();
        }
    }

    private void OnEnable()
    {
        if (_mode == Mode.OnEnable)
        {
            UpdateSprite();
        }
    }

    private void UpdateSprite()
    {
        if (_flipX)
        {
            // Even odds: values above 0.5 flip the sprite.
            SpriteRenderer.flipX = Random.value > 0.5f;
        }
        else
        {
            SpriteRenderer.flipX = false;
        }

        if (_flipY)
        {
            SpriteRenderer.flipY = Random.value > 0.5f;
        }
        else
        {
            SpriteRenderer.flipY = false;
        }
        
        // With no sprites listed, the renderer keeps its current sprite.
        if (_sprites.Length > 0)
        {
            SpriteRenderer.sprite = _sprites[Random.Range(0, _sprites.Length)];
        }
    }

    /// <summary>
    /// OnEnable mode rolls again each time the object is re-enabled.
    /// </summary>
    private enum Mode
    {
        OnStart, OnEnable
    }
}

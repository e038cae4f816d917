/*
 * Gives a UI Image a random look once, at Start, and also runs in edit mode. On each enabled axis
 * it mirrors the image with even odds, then picks one of the listed sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class RandomImage : MonoBehaviour
{
    [SerializeField]
    private bool _flipX;

    [SerializeField]
    private bool _flipY;

    [SerializeField]
    private Sprite[] _sprites;

    private Image _image;

    void Start()
    {
        _image = GetComponent<Image>();

        var currentImageScale = _image.rectTransform.localScale;

        if (_flipX)
        {
            // Multiplying by -1 flips the current scale, so a negative scale set in the editor may
            // turn positive.
            currentImageScale.x = Random.value > 0.5f ? currentImageScale.x * -1 : currentImageScale.x;
            _image.rectTransform.localScale = currentImageScale;
        }

        if (_flipY)
        {
            currentImageScale.y = Random.value > 0.5f ? currentImageScale.y * -1 : currentImageScale.y;
            _image.rectTransform.localScale = currentImageScale;
        }

        if (_sprites.Length > 0)
        {
            // Range with int bounds never returns the upper bound, so every index is valid. An
            // empty array keeps the current sprite.
            _image.sprite = _sprites[Random.Range(0, _sprites.Length)];
        }
    }
}

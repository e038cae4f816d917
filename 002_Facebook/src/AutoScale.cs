/*
 * Swings the object's local scale around its Awake-time scale along a sine wave, with a separate
 * amplitude for each axis.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour
{
	[Range(0, 20)]
	[SerializeField] private float _oscSpeed = 0f;
	[SerializeField] private Vector3 _scaleOscillation;

	private float _radians;
	private Vector3 _scale;
	private Transform _transform;


	private void Awake()
	{
		_transform = transform;
		_scale = _transform.localScale;	
	}

	private void LateUpdate()
	{
		if (_oscSpeed <= 0f)
		{
			return;
		}

		// For example, with base scale 1 and amplitude 0.1, the scale moves between 0.9 and 1.1,
		// and speed is in radians per second.
		var oscillationFactor = Mathf.Sin(_radians);
		_transform.localScale = new Vector3(_scale.x + oscillationFactor * _scaleOscillation.x, _scale.y + oscillationFactor * _scaleOscillation.y, _scale.z + oscillationFactor * _scaleOscillation.z);
		_radians += _oscSpeed * Time.deltaTime;
	}
}

/*
 * Draws a full-screen quad through the attached CanvasRenderer, with the top corners in one colour
 * and the bottom corners in another, so colour is blended from top to bottom. SetGradientColor
 * rebuilds the quad at once. AnimateGradientTransition stores start and target colours and arms a
 * timer, and Update then blends and rebuilds every frame until the timer reaches its target. Start
 * caches the renderer that every rebuild writes to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syreza
{
	[RequireComponent(typeof(CanvasRenderer))]
	public class GradientMesh : MonoBehaviour 
	{
		/// <summary>
		/// A negative value means no transition is running, and Update skips all work; zero starts
		/// one.
		/// </summary>
		private float transitionTime = -1;

		public Color32 gradientTopColor, gradientBottomColor;
		private Color32 startTopColor, startBottomColor;
		private Color32 targetTopColor, targetBottomColor;

		private float transitionTimeTarget;

		private CanvasRenderer canvasMesh;

		void Start ()
		{
			canvasMesh = GetComponent<CanvasRenderer>();
			GenerateGradient();
		}

		public void SetGradientColor(Color32 topColor, Color32 bottomColor)
		{
			gradientTopColor = topColor;
			gradientBottomColor = bottomColor;
			GenerateGradient();
		}

		public void AnimateGradientTransition(Color32 newTopColor, Color32 newBottomColor, float time)
		{
			// Starting from the current colours lets a transition begun mid-way continue from
			// wherever the previous one had reached.
			startTopColor = gradientTopColor;
			startBottomColor = gradientBottomColor;
			targetTopColor = newTopColor;
			targetBottomColor = newBottomColor;

			transitionTimeTarget = time;

			transitionTime = 0f;
		}

		void Update ()
		{
			if (transitionTime >= 0f) {
				transitionTime += Time.deltaTime;

				// The curve runs from 0 at time 0 to 1 at transitionTimeTarget, so the elapsed
				// seconds are evaluated directly; from the end on it is 1, so the last frame
				// lands on the target colours, also for a transition time of zero.
				AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, transitionTimeTarget, 1f);
				float inter = transitionTime >= transitionTimeTarget ? 1f : curve.Evaluate (transitionTime);

				gradientTopColor = Color32.Lerp(startTopColor, targetTopColor, inter);
				gradientBottomColor = Color32.Lerp(startBottomColor, targetBottomColor, inter);

				GenerateGradient();

				// Setting -1 after the final frame stops further rebuilds until the next
				// transition.
				if(transitionTime >= transitionTimeTarget)
					transitionTime = -1f;
			}
		}

		private void GenerateGradient() {

			UIVertex[] vertices = new UIVertex[4];
			int count = 0;

			// Corners come from the screen size at rebuild time, so a resize shows only after the
			// next rebuild.
			Vector3 topLeft = new Vector3(0, Screen.height);
			Vector3 topRight = new Vector3(Screen.width, Screen.height);
			Vector3 bottomLeft = new Vector3(0, 0);
			Vector3 bottomRight = new Vector3(Screen.width, 0);

			UIVertex vert = UIVertex.simpleVert;
			vert.position = topLeft;
			vert.uv0 = new Vector2(0f, 0f);
			vert.color = gradientTopColor;
			vertices[count++] = vert;

			vert = UIVertex.simpleVert;
			vert.position = topRight;
			vert.uv0 = new Vector2(0f, 1f);
			vert.color = gradientTopColor;
			vertices[count++] = vert;

			vert = UIVertex.simpleVert;
			vert.position = bottomRight;
			vert.uv0 = new Vector2(1f, 0f);
			vert.color = gradientBottomColor;
			vertices[count++] = vert;

			vert = UIVertex.simpleVert;
			vert.position = bottomLeft;
			vert.uv0 = new Vector2(1f, 1f);
			vert.color = gradientBottomColor;
			vertices[count++] = vert;

			canvasMesh.Clear();

			canvasMesh.SetVertices(vertices, count);
			// The material is taken from a Renderer on the same object.
			canvasMesh.SetMaterial(canvasMesh.GetComponent<Renderer>().material, null);
		}
	}

}

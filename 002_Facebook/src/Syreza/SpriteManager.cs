/*
 * Swaps UI sprites for higher-resolution copies on retina screens. GetHDSprite looks up or builds
 * an HD version of a sprite, cutting it from a texture that GetHDTexture loads once from Resources
 * and caches by name. The sprites it builds are cached as well, so repeated calls reuse them.
 * SetSpriteOnImage and GetCorrectSprite handle single images and button states, and
 * SetSpritesOnGameObjectComponents applies both to one object's components. Both caches are made
 * in Awake and again lazily on first use, so calls made before Awake still work.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Syreza
{
    public class SpriteManager : Fenlera.Singleton<SpriteManager>
    {
		private Dictionary<string, Texture2D> loadedTextures = null;
		private Dictionary<string, Sprite> loadedSprites = null;

		private string hdSuffix = "-hd";
		private string hdFolder = "hd";
		private float hdScaleFactor = 2;

		protected SpriteManager() {}

		void Awake() {
			if (loadedTextures == null) {
				loadedTextures = new Dictionary<string, Texture2D>();
			}
			if (loadedSprites == null) {
				loadedSprites = new Dictionary<string, Sprite>();
			}
		}

		void Start() {
			if (UseCustomTextures()) {
				Object[] gameObjects = GameObject.FindObjectsOfType (typeof(GameObject));
				foreach (GameObject go in gameObjects) {
					SetSpritesOnGameObjectComponents (go);
				}
			}
		}

		/// <summary>
		/// Gates the scene-wide pass in Start and the child walk; it returns false, so those do
		/// nothing and swapping happens only through the public methods.
		/// </summary>
		private bool UseCustomTextures() {
			return false;
		}

		private void SetSpritesOnGameObjectChildren(GameObject go) {
			if (!UseCustomTextures()) {
				return;
			}

			foreach (Transform child in go.transform){
				GameObject childGO = child.gameObject;
				SetSpritesOnGameObjectComponents (childGO);
				// Depth-first over the whole hierarchy below go, but not go itself.
				SetSpritesOnGameObjectChildren (childGO);
			}
		}
		
		public void SetSpritesOnGameObjectComponents(GameObject go) {
			Image[] images = go.GetComponents<Image>();
			foreach (Image image in images) {
				if (image.sprite != null) {
					SetSpriteOnImage(image);
				}
			}

			Button[] buttons = go.GetComponents<Button> ();
			foreach (Button button in buttons) {
				// A fresh SpriteState is filled and assigned whole, because spriteState is a
				// struct returned by value and editing its fields in place would not reach the
				// button.
				SpriteState spriteState = new SpriteState();
				spriteState.pressedSprite = GetCorrectSprite(button.spriteState.pressedSprite);
				spriteState.highlightedSprite = GetCorrectSprite(button.spriteState.highlightedSprite);
				spriteState.disabledSprite = GetCorrectSprite(button.spriteState.disabledSprite);
				button.spriteState = spriteState;
			}
		}

		public void SetSpriteOnImage(Image image) {
			if (ScreenUtils.IsRetina()) {
				Sprite original = image.sprite;
				Sprite hdSprite = GetHDSprite (original);

				if (hdSprite != null) {
					image.sprite = hdSprite;

					// The aspect ratio is kept only when both anchor pairs meet at one point, so
					// the image has a fixed size rather than stretching with its parent.
					if (image.rectTransform.anchorMin.x == image.rectTransform.anchorMax.x) {
						if (image.rectTransform.anchorMin.y == image.rectTransform.anchorMax.y) {
							image.preserveAspect = true;
						}
					}
				}
			}
		}

		public Sprite GetCorrectSprite(Sprite sprite) {
			if (!ScreenUtils.IsRetina()) {
				return sprite;
			}
			
			if (sprite == null) {
				return null;
			}
			
			Sprite hdSprite = GetHDSprite (sprite);
			
			if (hdSprite == null) {
				return sprite;
			}
			return hdSprite;
		}

		private Sprite GetHDSprite(Sprite sprite) {
			if (loadedSprites == null) {
				loadedSprites = new Dictionary<string, Sprite>();
			}

			Sprite hdSprite = null;
			// Textures already named with the -hd suffix are left alone, so a swapped sprite isn't
			// swapped again. Unnamed textures are skipped because the name builds the load path.
			if (sprite != null && HDResolutionTexture(sprite.texture) == 0 && sprite.texture.name != string.Empty) {
				string key = sprite.texture.name + "-" + sprite.name;
				if (loadedSprites != null && loadedSprites.ContainsKey(key)) {
					return loadedSprites[key];
				}

				Texture2D hdTexture = GetHDTexture(sprite.texture.name);
				if (hdTexture == null) {
					return null;
				}
				
				// The rect is doubled to match the HD texture: (10, 20, 32, 16) becomes (20, 40,
				// 64, 32). With pixelsPerUnit doubled to 200, the sprite stays 0.32 by 0.16 world
				// units.
				Rect rect = new Rect (sprite.textureRect.position.x * hdScaleFactor, 
				                      sprite.textureRect.position.y * hdScaleFactor, 
				                      sprite.textureRect.width * hdScaleFactor, 
				                      sprite.textureRect.height * hdScaleFactor);
				Vector4 border = sprite.border;
				float pixelsPerUnit = 100f;
				if (ScreenUtils.IsRetina()) {
					pixelsPerUnit = 100f * hdScaleFactor;
					border *= hdScaleFactor;
				}

				// The pivot is kept in pixels, while Create takes it normalized to the rect.
				Vector2 pivot = new Vector2(sprite.pivot.x / sprite.textureRect.width, sprite.pivot.y / sprite.textureRect.height);
				hdSprite = Sprite.Create (hdTexture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.FullRect, border);
				loadedSprites.Add(key, hdSprite);
				hdSprite.name = sprite.name;
				// Marks the shared HD texture with the suffix, which makes HDResolutionTexture
				// return 1 for this new sprite.
				hdSprite.texture.name = sprite.texture.name + hdSuffix;
			}
			return hdSprite;
		}

		/// <summary>
		/// Returns -1 for no texture, 1 when the name ends in -hd, and 0 otherwise.
		/// </summary>
		private int HDResolutionTexture(Texture2D texture) {
			if (texture == null) {
				return -1;
			}
			
			return (texture.name.EndsWith(hdSuffix)) ? 1 : 0;
		}
		
		private Texture2D GetHDTexture(string name) {
			if (loadedTextures == null) {
				loadedTextures = new Dictionary<string, Texture2D>();
			}

			string key = string.Empty + name + hdSuffix;
			Texture2D texture = null;

			if (loadedTextures != null && loadedTextures.ContainsKey(key)) {
				texture = loadedTextures[key];
			}
			
			// Textures that fail to load aren't cached, so a missing asset is looked up again on
			// every call.
			if (texture == null) {
				texture = LoadHDTexture(name);
				if (texture != null) {
					loadedTextures.Add(key, texture);
				}
			}
			
			return texture;
		}
		
		private Texture2D LoadHDTexture(string name) {				
			string path = hdFolder + "/" + name + hdSuffix;
						
			// The image is stored as file bytes under hd/<name>-hd in Resources. LoadImage decodes
			// them and resizes the 0 by 0 texture to fit the image.
			TextAsset textureAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (textureAsset == null) {
				return null;
			}
			
			Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
			texture.LoadImage(textureAsset.bytes);
			
			return texture;
		}
    }
}

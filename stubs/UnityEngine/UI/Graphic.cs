// Stands in for UnityEngine.UI graphics: Graphic (color, CrossFadeAlpha), Image, Text, CanvasRenderer alpha, LayoutRebuilder.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public float GetAlpha() { return alpha; }
		public void SetAlpha(float a) { alpha = a; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static readonly List<Graphic> fading = new List<Graphic>();
		[SerializeField] Color m_Color = Color.white;
		[System.NonSerialized] float fadeFrom, fadeTo, fadeTime, fadeDuration;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer
		{
			get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r ? r : gameObject.AddComponent<CanvasRenderer>(); }
		}

		// Tweens the renderer's alpha (not color.a) over duration, advanced each frame.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			// ignoreTimeScale is never read in this stub; Unity uses it to pick scaled or unscaled
			// time for the fade.
			fading.Remove(this);
			if (duration <= 0) { canvasRenderer.SetAlpha(alpha); return; }
			fadeFrom = canvasRenderer.GetAlpha(); fadeTo = alpha; fadeTime = 0; fadeDuration = duration;
			fading.Add(this);
		}

		internal static void StepFades(float dt)
		{
			foreach (Graphic g in fading.ToArray())
			{
				if (!g) { fading.Remove(g); continue; }
				g.fadeTime += dt;
				float t = Mathf.Clamp01(g.fadeTime / g.fadeDuration);
				g.canvasRenderer.SetAlpha(g.fadeFrom + (g.fadeTo - g.fadeFrom) * t);
				if (t >= 1) fading.Remove(g);
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		public void SetNativeSize()
		{
			if (sprite && rectTransform) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public float lineSpacing = 1f;
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// An empty body here, whereas Unity recalculates the layout of the root and its children
		/// at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

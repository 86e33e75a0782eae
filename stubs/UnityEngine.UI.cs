// Stand-in for Unity's UI: Text, Button, Image and UnityEvent. Nothing is drawn; the values are kept.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction listeners;

		public void AddListener(UnityAction call)
		{
			listeners += call;
		}

		public void Invoke()
		{
			if (listeners != null) {
				listeners();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
		public Color color = new Color(1, 1, 1, 1);
		public int fontSize = 14;
	}

	public struct SpriteState
	{
		public Sprite disabledSprite;
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		/// <summary>
		/// Nothing here presses the button: onClick runs only when called, where Unity raises it on
		/// a tap.
		/// </summary>
		public UnityEvent onClick = new UnityEvent();
		public SpriteState spriteState;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}

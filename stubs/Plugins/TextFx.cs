// Stand-in for the asset-store package TextFx: a UI Text whose letter animation is a timed wait (nothing is drawn); the callback runs when it ends.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TextFx
{
	public enum ANIMATION_DATA_TYPE { ALL, COLOUR }

	// The animation state lives on its TextFxUGUI, so a copied text never shares it
	public class TextFxAnimationManager
	{
		readonly TextFxUGUI owner;
		internal TextFxAnimationManager(TextFxUGUI owner) { this.owner = owner; }

		public void PlayAnimation(Action animation_callback)
		{
			owner.animationLeft = TextFxUGUI.AnimationLength;
			owner.animationCallback = animation_callback;
		}

		// Rebuilds the letters' cached data in TextFx; the stand-in caches nothing
		public void PrepareAnimationData(ANIMATION_DATA_TYPE what_to_update = ANIMATION_DATA_TYPE.ALL) { }
	}

	public class TextFxUGUI : Text
	{
		internal const float AnimationLength = 2f;
		internal float animationLeft;
		internal Action animationCallback;

		public Color m_effect_colour = Color.white;

		public TextFxAnimationManager AnimationManager => new TextFxAnimationManager(this);

		public void SetText(string new_text) { text = new_text; }

		// Colours every letter: the text shows in this colour
		public void SetColour(Color colour) { color = colour; }

		void Update()
		{
			if (animationCallback == null)
				return;
			animationLeft -= Time.deltaTime;
			if (animationLeft > 0f)
				return;
			Action done = animationCallback;
			animationCallback = null;
			done();
		}
	}
}

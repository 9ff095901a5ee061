// Stands in for EasyMotion2D's clip data (SpriteAnimationClip, its events, components, key frames and Sprite): timing only, no art.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteAnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class Sprite : UnityEngine.Object
	{
		public Rect linkedImageRect = new Rect(0f, 0f, 200f, 200f);
	}

	public class SpriteAnimationKeyFrame
	{
		public Sprite sprite = new Sprite();
	}

	public class SpriteAnimationComponent
	{
		public SpriteAnimationKeyFrame[] keyFrames = { new SpriteAnimationKeyFrame() };
	}

	public class SpriteAnimationClip : UnityEngine.Object
	{
		public float length;
		public bool loop;
		public WrapMode wrapMode;	// ClampForever: stays playing on its last frame after its end
		public List<SpriteAnimationEvent> events = new List<SpriteAnimationEvent>();
		// a body component and one image part, as GEnemy.GetRect reads subComponents[1]
		public SpriteAnimationComponent[] subComponents = { new SpriteAnimationComponent(), new SpriteAnimationComponent() };

		public SpriteAnimationClip(string name, float length, bool loop)
		{
			this.name = name;
			this.length = length;
			this.loop = loop;
		}

		public void AddEvent(float time, string functionName)
		{
			events.Add(new SpriteAnimationEvent { time = time, functionName = functionName });
			events.Sort(delegate (SpriteAnimationEvent a, SpriteAnimationEvent b) { return a.time.CompareTo(b.time); });
		}
	}

	public class SpriteAnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public static class SpriteAnimationUtility
	{
		public static SpriteAnimationClip[] GetAnimationClips(SpriteAnimation anim)
		{
			return anim.clips.ToArray();
		}
	}
}

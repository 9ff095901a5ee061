// Stands in for EasyMotion2D's SpriteRenderer, SpriteTransform and SpriteRenderModeSetting: the state the game sets, no drawing.
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteRenderModeSetting : UnityEngine.Object
	{
	}

	public class SpriteTransform
	{
		public Vector2 position;
	}

	public class SpriteRenderer : MonoBehaviour
	{
		public Color color = Color.white;
		public SpriteRenderModeSetting renderMode;
		public int depth;

		public SpriteTransform GetSpriteTransform(string name)
		{
			return new SpriteTransform();
		}
	}
}

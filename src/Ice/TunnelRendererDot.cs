/*
 * Moves one sprite and its shadow in a straight line from Start toward End at 100 units per second
 * and sets Remove once it is within 20 units of End. Size and colour come from the owning
 * TunnelRenderer, and alpha fades near both ends.
 */
using UnityEngine;

namespace Ice
{
	public class TunnelRendererDot : MonoBehaviour
	{
		public Vector2 Start;
		public Vector2 End;
		public Vector2 Position;
		public Vector2 Direction;
		public float Angle;
		public bool Remove;
		private float totalLengthSqr;
		private float lengthLeftSqr;
		public SpriteRenderer Sprite;
		public SpriteRenderer SpriteShadow;
		public TunnelRenderer Renderer;

		/// <summary>
		/// Start, End and Angle must be set before this runs.
		/// </summary>
		public void Initialize()
		{
			totalLengthSqr = (End - Start).sqrMagnitude;
			Sprite.transform.eulerAngles = new Vector3(0, 0, Angle*Mathf.Rad2Deg);
			SpriteShadow.transform.eulerAngles = new Vector3(0, 0, Angle*Mathf.Rad2Deg);
		}

		public void UpdateDot(float dt)
		{
			Position += Direction*dt*100;
			lengthLeftSqr = (End-Position).sqrMagnitude;
			// Squared distances are compared, so 400 means 20 units.
			if(lengthLeftSqr < 400)
				Remove = true;
		}

		public void UpdateUnity()
		{
			float s = 10 * Renderer.Scale;
			Sprite.transform.localPosition = new Vector3(Position.x, Position.y, 10);
			Sprite.transform.localScale = new Vector3(s, s, 1);

			SpriteShadow.transform.localPosition = new Vector3(Position.x, Position.y-6, 11);
			SpriteShadow.transform.localScale = new Vector3(s, s, 1);

			var c = Renderer.Color;

			float alpha = 1;
			// 4·45·45 = 8100 = 90². Between 90 and about 134.5 units from Start, alpha ramps up.
			// Mathf.Lerp clamps t, so a dot closer than 90 gets alpha 0.
			float farDist = (Start - Position).sqrMagnitude - (4*45*45);
			float farLimit = 100*100;
			if(farDist < farLimit)
				alpha = Mathf.Lerp(0, 1, farDist/farLimit);

			// The end check runs second, so near End it overrides the start fade.
			farDist = lengthLeftSqr - (4*45*45);
			if(farDist < farLimit)
				alpha = Mathf.Lerp(0, 1, farDist/farLimit);

			Sprite.color = c.MultiplyAlpha(alpha);
			SpriteShadow.color = c.MultiplyAlpha(alpha).MultiplyAlpha(0.4f);
		}

		public void Draw()
		{
		}
	}
}

/*
 * Moves its transform along its forward direction every frame at the speed held in a
 * FloatVariable, optionally easing toward that speed.
 */
using UnityEngine;

namespace _TheGame.Scripts {
	public class ForwardMover :MonoBehaviour
	{
		public FloatVariable moveVelocity;

		public bool WithAceleration;
        
		private float accumulatedTime = 0;
		private float lastVelocity = 0;
		private float currentVelocity = 0;
		/// <summary>
		/// Neither this nor accumulatedTime or lastVelocity is read by Update.
		/// </summary>
		private float timeToReachMaxVelocity = 0.3f;

		void Update ()
		{
			if (moveVelocity != null) {
				var velocity = moveVelocity.Value;
				var maxAceleration = 35f;
				// With acceleration, speed changes by at most 35 units per second each second, so
				// reaching 7 from rest takes 0.2 s.
				currentVelocity = WithAceleration ? Mathf.MoveTowards(currentVelocity, velocity, maxAceleration * Time.deltaTime) : velocity;
				transform.position += transform.forward.normalized * currentVelocity * Time.deltaTime;
			}
		}
	}
}

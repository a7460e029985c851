/*
 * Animates a shown integer from its last value to a target over duration seconds, passing each
 * step to a caller-supplied action. Each CountTo cancels any running count, so the new one starts
 * from wherever score had reached.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class ScoreCounter : MonoBehaviour {
	int score = 0;

	public float duration = 0.5f;

	void OnDisable() {
		StopAllCoroutines();
	}

	public void InitScore(int score) {
		this.score = score;
	}

	public void CountTo(int target, Action<int> updateLabelAction) {
		StopAllCoroutines();
		StartCoroutine(CountToCoroutine(target, updateLabelAction));
	}

	public void CountTo(int target, Action<int> updateLabelAction, float duration) {
		// Stored on the component, so later two-argument calls reuse this duration.
		this.duration = duration;
		CountTo(target, updateLabelAction);
	}

	void OnDestroy() {
		StopAllCoroutines();
	}

	IEnumerator CountToCoroutine(int target, Action<int> updateLabelAction) {
		int start = this.score;
		float startTime = Time.time;

		float progress = 0.0f;
		while (progress < 1.0f) {

			float elapsedTime = Time.time - startTime;
			progress = elapsedTime / duration;
			progress = Math.Min(progress, 1.0f);
			this.score = (int)EasingFunction.Linear(start, target, progress);

			updateLabelAction.Invoke(score);

			// The loop runs for i = 0 and 1, so it yields twice and the label updates every other
			// frame.
			int framesToSkip = 1;
			for (int i = 0; i <= framesToSkip; i++) {
				yield return new WaitForEndOfFrame();
			}
		}

		// Reports target directly after the loop, so the label ends on it whatever the last
		// truncated step was.
		updateLabelAction.Invoke(target);
	}
}

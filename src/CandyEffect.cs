/*
 * Waits for the attached particle system's duration, or half a second when there is none, then
 * runs the given callback and destroys its object.
 */
using UnityEngine;
using System.Collections;

public class CandyEffect : MonoBehaviour {

	private System.Action onDestroy = null;

	public void ManualStart(System.Action onDestroy)
	{
		this.onDestroy = onDestroy;
		float duration = 0.5f;
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if(ps)
		{
			duration = ps.duration;
		}

		StartCoroutine(Delete(duration));
	}

	private IEnumerator Delete(float duration)
	{
		yield return new WaitForSeconds (duration);
		onDestroy();
		Destroy (gameObject);
	}
}

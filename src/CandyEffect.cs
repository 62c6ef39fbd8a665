using UnityEngine;
using System.Collections;

public class CandyEffect : MonoBehaviour {

	private System.Action OnDestory = null;

	public void ManualStart(System.Action onDestroy)
	{
		OnDestory = onDestroy;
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
		OnDestory();
		Destroy (gameObject);
	}
}

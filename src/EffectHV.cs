/*
 * Each time the countdown expires, negates the cached scale's x, then y, in turn and applies it to
 * the target.
 */
using UnityEngine;

public class EffectHV : MonoBehaviour {

	[Range(0.0f, 0.5f)]
	public float speed;

	public Transform flipTransform;

	float countdown;

	/// <summary>
	/// Read once in Awake, then written back onto the transform on every flip.
	/// </summary>
	Vector3 localScale;

	int step=0;

	// Use this for initialization
	void Awake () {
		countdown = speed;
		if(flipTransform)
			localScale = flipTransform.localScale;

	}

	public void LateUpdate () {
		countdown -= Time.smoothDeltaTime;

		if(countdown <= 0){
			Animate();
			countdown = speed;
		}
	}

	void Animate(){
		if( step == 0 ){
			localScale.x *= -1;
			step = 1;
		}
		else{
			localScale.y *= -1;
			step = 0;
		}

		if(flipTransform)
			flipTransform.localScale = localScale;
	}
}

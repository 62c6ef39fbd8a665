/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class PlaygroundBack : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

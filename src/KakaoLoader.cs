/*
 * Declares a MonoBehaviour with no fields or methods, so it adds no behaviour.
 */
using UnityEngine;

public class KakaoLoader : MonoBehaviour 
{
}

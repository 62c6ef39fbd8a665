/*
 * Supplies the three star audio clips through the GetGotStar1 to GetGotStar3 getters.
 */
using UnityEngine;

public interface ISoundFxManager {
	AudioClip GetGotStar1();
	AudioClip GetGotStar2();
	AudioClip GetGotStar3();
}

/// <summary>
/// Reward state: None until the reward is Received.
/// </summary>
public enum RewardsState {
	None, Received
}

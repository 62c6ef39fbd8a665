/// <summary>
/// Resource display listeners subscribe, unsubscribe, refresh, animate and report their
/// ResourceType.
/// </summary>
public interface IResourcesListener {
	void RemoveResourceListener();
	void AddResourceListener();
	void UpdateResources();
	void AnimateListener();
	ResourceType GetResourceType();
}

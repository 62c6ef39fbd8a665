using UnityEngine;

[ExecuteInEditMode] // Make mirror live-update even when not in play mode
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	public void Start()
	{
		AcquireComponents();
	}
	
	void AcquireComponents()
	{
		if (!reflection)
		{
			if(transform.parent)
			{
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else
			{
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase)
		{
			if(transform.parent)
			{
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else
			{
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}
	
	// This is called when it's known that the object will be rendered by some
	// camera. We render reflections and do other updates here.
	// Because the script executes in edit mode, reflections for the scene view
	// camera will just work!
	public void OnWillRenderObject()
	{
		if (reflection)
		{
			reflection.WaterTileBeingRendered (transform, Camera.current);
		}
		if (waterBase)
		{
			waterBase.WaterTileBeingRendered (transform, Camera.current);
		}
	}
}

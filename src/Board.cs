using UnityEngine;

// Sits on the board's parent object and scales it so the level's grid fits the view.
public class Board : MonoBehaviour
{
	public static Board Instance;
	public BoardScaler Scaler = new BoardScaler();

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		transform.localScale = Vector3.one * Scaler.GetFittingScale();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}

/*
 * Replaces a changing candy with a newly generated one, retrying up to 20 times until the new
 * candy cannot burn, then registers the result as the changeling.
 */
using UnityEngine;

public class Changeling : MonoBehaviour {
	internal CandyObject candy;

	public void OnChange() {
		var cell = candy.Cell;
		// A null cell means the candy died mid-change, so only the lock is released and this
		// object removed.
		if (cell == null) {
			// the candy died while it was changing
			The.gameLogic.Unlock();
			Destroy(gameObject);
			return;
		}
		for(var i = 0; i < 20; i++) {
			// generate new random non-burning candy
			var oldCandy = cell.candy;
			oldCandy.ClearCell();
			Destroy(oldCandy.gameObject);
			The.gameLogic.Lock();
			var newObj = The.gameLogic.GenerateNewChangelingObject();
			cell.FillCandy(candy:newObj.candy, color:newObj.color);
			The.gameLogic.Unlock();
			if (!cell.candy.CanBurn()) {
				break;
			}
		}
		The.gameLogic.Unlock();
		The.gameLogic.SetChangeling(cell.candy, this);
	}
}

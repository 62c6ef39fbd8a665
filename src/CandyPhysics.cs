/*
 * Pushes a candy's visual child away from the candy that hit it with a bouncing tween and burns it
 * 0.4 s later; without a source it burns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CandyPhysics : MonoBehaviour
{
    public Transform candy;
    private const float distance = 0.2f;
    private const float time = 0.35f;

    public void ApplyForce(CandyObject source, int comboId)
    {
        var self = GetComponent<CandyObject>();
        if (!self)
        {
            return;
        }
        
        if (!source)
        {
            self.BurnCoroutine(false, true, comboId);
            return;
        }

        // One cell apart gives 0.2 units: a source in column 2 and a candy in column 3 gives x =
        // +0.2; y uses the inverted row difference.
        Vector3 direction = new Vector3(-source.Cell.column + self.Cell.column, source.Cell.row - self.Cell.row)*distance;
        StartCoroutine(Blow(direction, self, comboId));
    }

    private IEnumerator Blow(Vector3 dir, CandyObject c, int comboId)
    {
        iTween.MoveBy(candy.gameObject, iTween.Hash("amount", dir, "time", time, "easetype", iTween.EaseType.bounce));
        yield return new WaitForSeconds (0.4f);
        c.BurnCoroutine (false, true, comboId);
    }
}

/*
 * Moves a GameObject with a linear iTween tween lasting timeForTweening (0.5 s).
 */
using UnityEngine;

public class CoinsToCoinCounterMovement
{
    Vector3[] pathPositions = new Vector3[3];
    float timeForTweening = 0.5f;

    public CoinsToCoinCounterMovement(int coins)
    {

    }

    public void StartCoinToCoinCounterMovement(GameObject go, Vector3 start, Vector3 m1, Vector3 m2, Vector3 end)
    {
        pathPositions[0] = m1;
        pathPositions[1] = m2;
        pathPositions[2] = end;
		
		// The tween target becomes the fixed point (0, 10, 0); the passed end is kept only in
		// pathPositions.
		end = new Vector3(0,10,0);
		iTween.MoveTo(go, iTween.Hash("position", end, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForTweening));
    }
}

/*
 * Adds one bomb to the car each time unpaused play time exceeds TimeToSpawnBomb, and advances the
 * Bomber counter.
 */
using UnityEngine;

public class RechargerGadget : MonoBehaviour {

	
	public Car2DController car;
	
	float timer;
	public float TimeToSpawnBomb = 1;
	
	// Update is called once per frame
	void Update () {
		if (Game.currentState == Game.gameState.PausedRace)
			return;
		
		timer += Time.deltaTime;
		if(timer > TimeToSpawnBomb)
		{
			// Resetting to zero drops any overshoot, so 1.02 s elapsed against an interval of 1
			// carries nothing into the next interval.
			timer = 0;
			car.BombModule._Barrel.Value++;
			
            Progress.achievements.Bomber.IncreaseCounter(1, 25);
		}
	}
	
}

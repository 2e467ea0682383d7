/*
 * Each unpaused frame, adds TurboPerSecond scaled by frame time to the car's turbo, keeps the
 * result between zero and its maximum, and advances the Volt counter.
 */
using UnityEngine;

public class RefillerGadget : MonoBehaviour {


	public Car2DController car;

	public float TurboPerSecond = 1;

	// Update is called once per frame
	void Update () {

		if (Game.currentState == Game.gameState.PausedRace)
			return;

			
		car.TurboModule._Barrel.Value += TurboPerSecond * Time.deltaTime;
		// The clamp runs after the add, so a full barrel stays at MaxValue: 9.99 plus 0.05 with a
		// max of 10 gives 10.
		car.TurboModule._Barrel.Value = Mathf.Clamp(car.TurboModule._Barrel.Value, 0,car.TurboModule._Barrel.MaxValue);

        Progress.achievements.Volt.IncreaseCounter(TurboPerSecond * Time.deltaTime, 10);
	}
}

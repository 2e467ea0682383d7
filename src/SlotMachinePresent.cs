/*
 * Pairs a prize object with one of eight reward kinds and its probability value.
 */
using UnityEngine;

public class SlotMachinePresent : MonoBehaviour {

	public enum Present {
		BONUS_100_RUBIES,
		FUEL,
		BONUS_300_RUBIES,
		TURBO_HAMSTER,
		BONUS_1000_RUBIES,
		BOMBS,
		BLUEPRINT,
		HEAL
	}

	public Present reward;

	public float probability;
}

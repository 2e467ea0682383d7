/*
 * Holds inspector data only: a reward, candidate prize components, a turning flag and speed.
 */
using System.Collections.Generic;


using UnityEngine;

public class SlotMachineItem : MonoBehaviour {
	public SlotMachinePresent.Present		reward;
	public List<SlotMachinePresent>			types;
	public bool								isWheelTurning = true;
	public int								speed = 10;

}

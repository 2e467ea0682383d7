/*
 * A reward box shown on the race HUD; BoxType names the kind of box the race hands out.
 */
using UnityEngine;

public class HudBox : MonoBehaviour
{
    public enum BoxType { Silver }
}

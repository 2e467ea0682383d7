// A car's gun model; the garage keeps it on the preview cars.
using UnityEngine;

public class PlayerGun : MonoBehaviour { }

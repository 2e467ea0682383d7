// A car's ray-cast gun; the garage keeps it on the preview cars.
using UnityEngine;

public class RayCastGun : MonoBehaviour { }

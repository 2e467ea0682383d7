// Aims a car's gun; the garage keeps it on the preview cars.
using UnityEngine;

public class PlayerGunAimer : MonoBehaviour { }

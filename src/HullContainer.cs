// Holds a car's hull tiers; the garage keeps it on the preview cars.
using UnityEngine;

public class HullContainer : MonoBehaviour { }

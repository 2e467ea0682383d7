// Delays a car part's animations; the garage keeps it on the preview cars.
using UnityEngine;

public class AnimationDelayManager : MonoBehaviour { }

// Stands in for the Unity engine: UnityEngine.UI widgets (state only, no drawing).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Toggle : MonoBehaviour { public bool isOn; }
    public class Slider : MonoBehaviour { public float value; }
    public class Text : MonoBehaviour { public string text = ""; }
}

/*
 * Holds inspector-assigned references for one entry's button, selection, closed state, marker,
 * animation and icon lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MonstropediaSellContent : MonoBehaviour {

	public Button But;
	public GameObject Select;
	public GameObject Close;
    public GameObject Marker;
    public Animation Anim;

    public List<GameObject> Icos = new List<GameObject>();
    public List<GameObject> IcosClose = new List<GameObject>();
}

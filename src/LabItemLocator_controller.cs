/*
 * Shows a popup that marks where a chosen crafting material is found. Show turns on Obj, hides
 * every entry in Items, enables the one entry tied to the material, and sets the animator's is_ON
 * flag. The close button clears the flag and deactivates Obj half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabItemLocator_controller : MonoBehaviour {

	public UnityEngine.UI.Button CloseBtn;

	public GameObject Obj;
	public Animator ShowAnimator;
	
	/// <summary>
	/// Order must match the switch in Show: index 0 for Mazut through index 11 for Bulb, so at
	/// least 12 entries are needed.
	/// </summary>
	public List<GameObject> Items;

	private int is_ON = Animator.StringToHash ("is_ON");
	private bool pressedClose;
	private void OnEnable ()
	{
		// Keeps the popup hidden until Show is called; a close cut short by disabling is dropped.
		Obj.SetActive (false);
		pressedClose = false;
		CloseBtn.onClick.AddListener (ClosePress);
	}

	public void Show (CraftSystemSettings.ItemType type)
	{
		// A close still waiting is dropped, so it does not hide the reopened popup.
		pressedClose = false;
		Obj.SetActive (true);

		int itemsCount = Items.Count;

		for (int i = 0; i < itemsCount; i++)
		{
			Items [i].SetActive (false);
		}

		// An item type with no case here leaves every entry hidden while the popup still opens.
		switch (type)
		{
			case CraftSystemSettings.ItemType.Mazut:
				Items [0].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Shoes:
				Items [1].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Wrench:
				Items [2].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Rope:
				Items [3].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Wire:
				Items [4].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Catalyst:
				Items [5].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Battery:
				Items [6].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Cogwheels:
				Items [7].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Screw:
				Items [8].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Microchip:
				Items [9].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Metal:
				Items [10].SetActive (true);
				break;
			case CraftSystemSettings.ItemType.Bulb:
				Items [11].SetActive (true);
				break;
		}
		ShowAnimator.SetBool (is_ON, true);
	}

	private void ClosePress ()
	{
		// Ignores repeat presses until DelayToClose finishes or Show reopens the popup.
		if (pressedClose == false)
		{
			pressedClose = true;
			ShowAnimator.SetBool (is_ON, false);
			StartCoroutine (DelayToClose ());
		}
	}

	IEnumerator DelayToClose ()
	{
		// The half-second wait lets the closing animation play before Obj is deactivated.
		yield return new WaitForSeconds (0.5f);
		if (pressedClose)
			Obj.SetActive (false);
		pressedClose = false;
	}


	private void OnDisable ()
	{
		CloseBtn.onClick.RemoveAllListeners ();
	}
}

/*
 * Keeps the children whose names start with "Item_" as a list of remaining pieces that are hidden
 * one at a time, first child first. Awake finds the "Select" child's image and fills the list.
 * Reset refills the list and reactivates those children. Empty becomes true once every piece has
 * been removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanviVia {

public class CItem : MonoBehaviour
{
	// Nameless, no string type to prevent misusing!
	[SerializeField] public eITEM_TYPE m_itemType;

	CGuiImage selectImage = null;
	LinkedList<GameObject> itemObjects = null;

	public void Reset()
	{
		// Clearing first stops children from being listed twice when Reset runs again; the list
		// itself is created in Awake.
		itemObjects.Clear();

		// Resetups available items
		for(int i = 0; i < this.transform.childCount; ++i)
		{
			GameObject child = this.transform.GetChild(i).gameObject;

			if(child.name.StartsWith("Item_")) 
			{
				itemObjects.AddLast(child);
				child.SetActive(true);
			}
		}
	}

	public bool Selected
	{
		set {
			selectImage.RenderActive = value;
		}
	}

	public bool Empty
	{
		get {
			return (itemObjects.Count == 0);
		}
	}

	public void RemoveItem()
	{
		// Takes the front of the list, so pieces vanish in hierarchy order.
		itemObjects.First.Value.SetActive(false);
		itemObjects.RemoveFirst();
	}

	void Awake()
	{
		selectImage = this.transform.FindChild("Select").GetComponent<CGuiImage>();
		itemObjects = new LinkedList<GameObject>();

		for(int i = 0; i < this.transform.childCount; ++i)
		{
			GameObject child = this.transform.GetChild(i).gameObject;
			
			if(child.name.StartsWith("Item_")) 
			{
				itemObjects.AddLast(child);
			}
		}
	}
}
}

using UnityEngine;
using System.Collections.Generic;

public class InventoryPage : MonoBehaviour
{
	private InventoryPageSlot[] _slots;

	/// <summary>
	/// Pads the caller's list with nulls in place, so the list passed in grows; nulls turn the
	/// extra slots into empty, disabled slots.
	/// </summary>
	public void InitInventoryPage(List<ContentInfoScriptable> infos)
	{
		_slots = GetComponentsInChildren<InventoryPageSlot>();

		// If there are less contents than slots -> add null entries for each missing page
		if(infos.Count < _slots.Length)
		{
			int difference = _slots.Length - infos.Count;
			for(int k = 0; k < difference; k++)
			{
				infos.Add(null);
			}
		}
		
		// More infos than slots is allowed; the surplus items are simply not shown.
		for (int i = 0; i < _slots.Length; i++) 
		{
			_slots [i].InitInventoryPageSlot();
			_slots[i].PopulateSlot(infos[i]);
		}
	}
}

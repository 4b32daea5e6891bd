/*
 * Component that exposes an inspector-assigned AmmoID through a read-only property.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
	public AmmoID ID
	{
		get
		{
			return this._id;
		}
	}
	
	[SerializeField]
	private AmmoID _id;
}

/*
 * Holds an inspector-assigned numeric id and name key, both exposed read-only.
 */
using UnityEngine;

public class ArenaProp : MonoBehaviour
{
	public int ID
	{
		get
		{
			return this._id;
		}
	}
	
	public string NameKey
	{
		get
		{
			return this._nameKey;
		}
	}
	
	[SerializeField]
	private int _id;
	
	[SerializeField]
	private string _nameKey;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tags a GameObject with properties other objects react to, e.g. Blade for what cuts the pumpkin
/// spider.
/// </summary>
public class PropertyList : MonoBehaviour
{
	public List<Utils.GameObjectProperties> properties = new List<Utils.GameObjectProperties>();

	public bool HasProperty(Utils.GameObjectProperties property)
	{
		return properties.Contains(property);
	}
}

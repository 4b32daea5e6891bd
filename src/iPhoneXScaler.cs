/*
 * On extra-wide screens, sets the object's local scale uniformly to scaleFactor once at start;
 * otherwise the scale is left as it is.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class iPhoneXScaler : MonoBehaviour
{
	[SerializeField]
	private float scaleFactor;
	 
    void Start()
	{
		if (GameManager.Instance.IsExtraWideScreen ()) 
		{
			transform.localScale = new Vector3 (scaleFactor,scaleFactor,scaleFactor);
		}
    }       
}

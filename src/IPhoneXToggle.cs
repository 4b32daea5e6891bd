/*
 * Once at start, makes the object active on extra-wide screens when EnabledOnIPhoneX is true, and
 * does the reverse otherwise.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class IPhoneXToggle : MonoBehaviour
{
	[SerializeField]
	private bool EnabledOnIPhoneX = true;
	 
    void Start()
	{
		bool isIPhoneX = GameManager.Instance.IsExtraWideScreen ();

		if (isIPhoneX) 
		{
			gameObject.SetActive (EnabledOnIPhoneX);
		}
		else
		{
			gameObject.SetActive (!EnabledOnIPhoneX);
		}
    }       
}

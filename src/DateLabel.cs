/*
 * Fills the attached Text once at start with the device's local day of the month as two digits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class DateLabel : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Text labelText = GetComponent<Text>();
        labelText.text = DateTime.Now.ToString( "dd" );
	}
}

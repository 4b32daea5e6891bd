/*
 * Deactivates this object on enable once the server or device time reaches a fixed cutoff moment.
 */
using UnityEngine;
using System;

public class BobbleHeadCap : MonoBehaviour {

    private DateTime stopShowingCap = new DateTime(2017, 1, 1, 6, 0, 0);

    private void OnEnable()
    {
        if(GameManager.Instance.GetServerOrDeviceTime() >= stopShowingCap)
        {
            gameObject.SetActive(false);
        }

    }

}

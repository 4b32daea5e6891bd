/*
 * Enumerates device models; none, fixed at zero, is the default value.
 */
using System;
using UnityEngine;


namespace CalbeDex
{
    [Serializable]
    public enum Devices
    {
        none=0,
        ios_IPhone10,
        android_S8
    }

}

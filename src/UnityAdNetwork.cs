/*
 * A singleton ad-network type whose constructor and Initialize method have empty bodies.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class UnityAdNetwork : SingletonBase<UnityAdNetwork>
{
    private Action _success;
    private Action _failure;

    public UnityAdNetwork()
    {
    }

    public void Initialize()
    {
        
    }
}

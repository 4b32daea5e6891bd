/*
 * On extra-wide screens, shifts the object's world position once at start by positionToMove in x
 * and y, leaving z unchanged.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class iPhoneXMover : MonoBehaviour
{
    public Vector2 positionToMove;
 
    void Start()
	{
		if (GameManager.Instance.IsExtraWideScreen ()) 
		{
			transform.position = new Vector3(transform.position.x + positionToMove.x, transform.position.y + positionToMove.y, transform.position.z);
		}
    }       
}

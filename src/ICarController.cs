/*
 * Car control source returning a float control value, plus a Destroy method.
 */
using UnityEngine;

public interface ICarController
{
    float GetControl();
    void Destroy();
}

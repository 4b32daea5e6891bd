/*
 * Empty abstract MonoBehaviour base that native ad components derive from.
 */
using UnityEngine;

public abstract class AbstractNativeAd : MonoBehaviour
{

}

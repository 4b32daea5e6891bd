/*
 * Detaches every child from the last index down, because each unparenting shifts the remaining
 * indices. It then destroys the explosion, so the freed children outlive it.
 */
using UnityEngine;

public class MineExplosion : MonoBehaviour
{
    public void OnExplosionAnimationFinished()
    {
        // Unparent any child (Particles etc.)
        for (int i = this.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = this.transform.GetChild(i);
            child.parent = null;
        }
        Destroy(gameObject);
    }
}

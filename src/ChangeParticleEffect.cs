/*
 * For a mirrored object (negative X scale), swaps the particle renderer's Blue material for the
 * Red one of the same name, loaded from Resources/Materials.
 */
using UnityEngine;

public class ChangeParticleEffect : MonoBehaviour
{

    void Start()
    {
        if(transform.localScale.x < 0f)
        {
            ParticleSystemRenderer psr = GetComponent<ParticleSystemRenderer>();
            string newMaterialResourceString = psr.material.name;
            newMaterialResourceString = newMaterialResourceString.Replace("Blue", "Red");
            // Reading .material gives an instance whose name ends in " (Instance)", which no asset
            // file carries.
            newMaterialResourceString = newMaterialResourceString.Replace(" (Instance)", string.Empty);
            Material newMaterial = (Material)Resources.Load("Materials/" + newMaterialResourceString);
            psr.material = newMaterial;
        }
    }
}

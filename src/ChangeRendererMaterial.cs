/*
 * Applies the inspector's sorting layer and order to the renderer. For a mirrored object (negative
 * X scale), it also swaps the Blue material for the Red asset of the same name under
 * Resources/Materials.
 */
using UnityEngine;

public class ChangeRendererMaterial : MonoBehaviour
{
    public string sortingLayerName = "ArenaObjects";
    public int sortingOrder = 3;

    void Start()
    {
        Renderer r = GetComponent<Renderer>();
        r.sortingLayerName = sortingLayerName;
        r.sortingOrder = sortingOrder;

        if (transform.localScale.x < 0f)
        {
            string newMaterialResourceString = r.material.name;
            newMaterialResourceString = newMaterialResourceString.Replace("Blue", "Red");
            newMaterialResourceString = newMaterialResourceString.Replace(" (Instance)", string.Empty);
            // A name with no matching asset loads null, and that null is assigned as is.
            Material newMaterial = (Material)Resources.Load("Materials/" + newMaterialResourceString);
            r.material = newMaterial;
        }
    }
}

/*
 * Builds a stacked, layered look on start by copying this object's child sprites. Each set of
 * copies goes under a new sibling object that is offset in y and gets its own RotationMovement
 * with this object's speed. Five layers get darker grey tints and lower sorting orders, and an
 * optional black layer sits at order -6, one unit lower. A RotationMovement must be on this
 * object.
 */
using UnityEngine;

public class SpriteEffect3D : MonoBehaviour
{
    public float depthDim = 0.1f;
    public bool useGreenInline = true;

    void Start()
    {
        CreateLayers();
    }

    void CreateLayers()
    {
        Transform transform = GetComponent<Transform>();
        var numChildren = transform.childCount;

        RotationMovement parentMovement = GetComponent<RotationMovement>();
        // The speed is synced from the linked parent movement first, so each layer copies the
        // final speed rather than the value set in Awake.
        if (parentMovement.parentMovement != null)
        {
            parentMovement.speed = parentMovement.parentMovement.speed;
        }

        // Layer i is raised i units in y and tinted shades[i]; for example, the third layer sits 2
        // units higher at 0.5 grey with order -3.
        var shades = new []{0.9f, 0.6f, 0.5f, 0.4f, 0.3f};
        var orders = new []{-1, -2, -3, -4, -5};
        for (var i = 0; i < 5; i++)
        {
            CreateChild(orders[i], new Color(shades[i], shades[i], shades[i], 1f), i * 1f);
        }

        if (useGreenInline)
        {
            CreateChild(-6, Color.black, -1f);
        }
    }

    private void CreateChild(int sortingOrder, Color color, float yOffset)
    {
        Transform transform = GetComponent<Transform>();
        var numChildren = transform.childCount;

        RotationMovement parentMovement = GetComponent<RotationMovement>();

        GameObject newParent = new GameObject();
        // The holder becomes a sibling of this object, and copying the rotation lines it up with
        // the original.
        newParent.transform.parent = base.transform.parent;
        newParent.transform.position = new Vector3(transform.position.x, transform.position.y + yOffset, transform.position.z);
        newParent.transform.rotation = base.transform.rotation;
        RotationMovement rotationMovement = newParent.AddComponent<RotationMovement>();
        rotationMovement.speed = parentMovement.speed;

        for (var i = 0; i < numChildren; i++)
        {
            Transform child = transform.GetChild(i);
            SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
            // Children without a SpriteRenderer get no copy.
            if (spriteRenderer == null)
            {
                continue;
            }
            // The original and each copy are both put on the Arena sorting layer, so their sorting
            // orders compare within one layer.
            spriteRenderer.sortingLayerName = "Arena";
            GameObject go = new GameObject();
            go.transform.position = new Vector3(child.position.x, child.position.y + yOffset, child.position.z);
            go.transform.rotation = newParent.transform.rotation;
            SpriteRenderer goSpriteRenderer = go.AddComponent<SpriteRenderer>();
            goSpriteRenderer.sprite = spriteRenderer.sprite;
            goSpriteRenderer.color = color;
            goSpriteRenderer.sortingLayerName = "Arena";
            goSpriteRenderer.sortingOrder = sortingOrder;
            // Parenting happens after the world position and rotation are set, and Unity keeps
            // those world values when the parent changes.
            go.transform.parent = newParent.transform;
        }
    }
}

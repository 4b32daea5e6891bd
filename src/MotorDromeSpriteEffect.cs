/*
 * Builds a trail of five progressively darker copies of the first child, stacked upward above the
 * object. Start clones the child for each layer and gives each clone's sprites a lower sorting
 * order and a grey tint. Update keeps the clones at fixed offsets above the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotorDromeSpriteEffect : MonoBehaviour
{
    public float depthDim = 0.1f;
    private const int _layers = 5;

    private List<Transform> layerParents;
    private Transform _transform;
    
    void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    void Start()
    {
        layerParents = new List<Transform>(_layers);
        GameObject layerParent = _transform.GetChild(0).gameObject;
        float[] opacities = new float[]{0.9f, 0.6f, 0.5f, 0.4f, 0.3f};
        
        for(int i = 0; i < _layers; i++)
        {
            // Clones are added after the template, so GetChild(0) stays the original on every
            // pass.
            GameObject newParent = Instantiate(layerParent, _transform.position + new Vector3(0,1,0), _transform.rotation);
            newParent.transform.parent = _transform;
            layerParents.Add(newParent.transform);
            SpriteRenderer[] sprites = newParent.GetComponentsInChildren<SpriteRenderer>();
            for(var j = 0; j < sprites.Length; j++)
            {
                sprites[j].sortingOrder = -i;
                sprites[j].color = new Color(opacities[i], opacities[i], opacities[i], 1f);
            }
        }
    }
    
    void Update()
    {
        for(int i = 0; i < layerParents.Count; i++)
        {
            // Clone i sits 1 + i units up: clone 0 at +1 with order 0 and tint 0.9, clone 4 at +5
            // with order -4 and tint 0.3.
            layerParents[i].position = _transform.position + new Vector3(0,1 + i, 0);
        }
    }
}

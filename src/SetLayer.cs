/*
 * On start, gives every active renderer on this object and its children the same sorting order,
 * plus a sorting layer named after the chosen LayerType.
 */
using UnityEngine;

public class SetLayer : MonoBehaviour
{
    public int sortingOrder = 0;
    public LayerType layerType = LayerType.Default;

    private void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
            {
            renderers[i].sortingLayerName = layerType.ToString();
            renderers[i].sortingOrder = sortingOrder;
        }
    }
}

using UnityEngine;

public class SetLayer : MonoBehaviour
{
    public int sortingOrder = 0;
    public LayerType layerType = LayerType.Default;

    private void Start()
    {
        Renderer[] meshRendereres = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < meshRendereres.Length; i++)
            {
            meshRendereres[i].sortingLayerName = layerType.ToString();
            meshRendereres[i].sortingOrder = sortingOrder;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池. Effects and pipes are kept under the persistent manager and reused.
/// </summary>
public class ManagerObjectPool : ManagerBase<ManagerObjectPool>
{
    public ObjectPool<EffectType> poolEffect;
    public ObjectPool<PipeType> pipeSlot;

    protected override void Awake()
    {
        base.Awake();
        poolEffect = new ObjectPool<EffectType>("Effect/", transform);
        pipeSlot = new ObjectPool<PipeType>("Pipe/", transform);
    }
}

/// <summary>
/// Objects by key: GetObject hands back a hidden one of that key, or a new copy of the prefab
/// Resources/<path><key>.
/// </summary>
public class ObjectPool<T>
{
    private string prefabPath;
    private Transform root;
    private Dictionary<T, List<GameObject>> pool = new Dictionary<T, List<GameObject>>();

    public ObjectPool(string prefabPath, Transform root)
    {
        this.prefabPath = prefabPath;
        this.root = root;
    }

    public GameObject GetObject(T key)
    {
        if (!pool.ContainsKey(key))
            pool.Add(key, new List<GameObject>());
        // Objects left in an unloaded scene are gone.
        pool[key].RemoveAll(go => go == null);
        foreach (GameObject go in pool[key])
        {
            if (!go.activeSelf)
                return go;
        }
        GameObject created = Object.Instantiate(Resources.Load(prefabPath + key) as GameObject);
        created.transform.SetParent(root);
        pool[key].Add(created);
        return created;
    }

    /// <summary>
    /// Hides the object and takes it back under the manager, so it outlives the scene.
    /// </summary>
    public void RecycleObject(T key, GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(root);
    }
}

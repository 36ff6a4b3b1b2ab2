using UnityEngine;

/// <summary>
/// 管理器基类. Every manager sits on the persistent "Manager" object and sets Instance in Awake.
/// </summary>
public class ManagerBase<T> : MonoBehaviour where T : ManagerBase<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}

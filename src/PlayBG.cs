/*
 * At start, shows the pool or the farm background to match the current game mode; any other mode
 * leaves both hidden.
 */
using UnityEngine;

public class PlayBG : MonoBehaviour
{
    public GameObject poolBG;
    public GameObject farmBG;

    void Start()
    {
        poolBG.SetActive(ManagerData.Instance.gameMode == GameMode.Pool);
        farmBG.SetActive(ManagerData.Instance.gameMode == GameMode.Farm);
    }
}

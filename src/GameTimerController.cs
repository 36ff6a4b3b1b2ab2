/*
 * Runs the level countdown: reads the time limit from the level XML, drains it each frame into a
 * fill bar, derives 0 to 3 stars from the remaining fraction, and opens the play-on panel when
 * time runs out. It shares isGameOver with GameController; both classes read and set it. Tool 1
 * freezes play, adds 30 seconds, then resumes.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTimerController : MonoBehaviour
{
    public static GameTimerController Instance;
    public float         timerValue;
    private float        timerValueMax;
    public Image         timerSlider;
    internal bool        isPause;
    internal int         starCount;
    public GameObject[]  star;

    /// <summary>
	/// 是否使用时间道具
	/// </summary>
    internal bool       isUseTool1;
    public GameObject   effect;
    public Canvas       canvas;
    private GameObject mask;

    private void Awake()
    {
        Instance = this;
        ManagerSceneState.Instance.OnChangeStateEnd += () =>
        {
            if(mask != null)
            {
                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask , mask);
                mask = null;
            }
        };
    }
    
    private void Start()
    {
        // Uses the same path rule as the board loader, e.g. Pool level 12 reads Map/Pool/Level012.
        TextAsset xml = Resources.Load("Map/" + (ManagerData.Instance.gameMode == GameMode.Pool ? "Pool/" : "Farm/") + "Level" + ManagerData.Instance.levelIndex.ToString("D3")) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml.text);
        XmlNode node = xmlDoc.SelectSingleNode("LevelData");

        XmlNode time = node.SelectSingleNode("Time");
        // Levels without a Time node get 60 seconds.
        if (time != null)
            timerValueMax = int.Parse(time.InnerText);
        else
            timerValueMax = 60;

        timerValue = timerValueMax;
    }

    private void Update()
    {
        // Counting stops while paused, after a win, and during tool 1, which sets both flags.
        if (!isPause && !GameController.Instance.isGameOver)
        {
            timerValue -= Time.deltaTime;
            timerSlider.fillAmount = timerValue / timerValueMax;
            // Both flags are set before the panel opens, so neither this countdown nor pipe clicks
            // run again.
            if (timerValue <= 0)
            {
                isPause                       = true;
                GameController.Instance.isGameOver = true;
                ManagerUIPanel.Instance.EnterPanel(PanelType.PanelPlayOn);
            }

            // Stars use the fraction of time left: at a 60 s maximum with 20 s remaining, the fill
            // is 0.33, which shows two stars and gives starCount 2.
            star[0].SetActive(timerSlider.fillAmount >= 0.1f);
            star[1].SetActive(timerSlider.fillAmount >= 0.3f);
            star[2].SetActive(timerSlider.fillAmount >= 0.6f);
            starCount = (timerSlider.fillAmount >= 0.1f ? 1 : 0) + (timerSlider.fillAmount >= 0.3f ? 1 : 0) + (timerSlider.fillAmount >= 0.6f ? 1 : 0);
        }
    }

    public void UseTool1()
    {
        isUseTool1 = true;
        StartCoroutine(UseToolEffect());
    }

    /// <summary>
    /// Freezes play for about 1.6 s while the bonus is shown.
    /// </summary>
    private IEnumerator UseToolEffect()
    {
        isPause = true;
        GameController.Instance.isGameOver = true;
        effect.SetActive(true);

        mask      = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.ToolUsedMask);
        mask.SetActive(true);
        mask.GetComponent<SpriteRenderer>().color = new Color(0 , 0 , 0 , 0);
        mask.GetComponent<SpriteRenderer>().DOFade(0.7f , 0.3f).Play();
        mask.GetComponent<SpriteRenderer>().sortingOrder     = -1;
        mask.GetComponent<SpriteRenderer>().sortingLayerName = LayerType.ToolEffect.ToString();
        canvas.sortingLayerName                              = LayerType.ToolEffect.ToString();
        
        yield return new WaitForSeconds(0.3f);
        // If the bonus passes the maximum, the maximum is raised so the fill stays within 0 to 1;
        // e.g. 45 s left of 60 becomes 75 of 75 and fills the bar.
        timerValue += 30;

        if (timerValue > timerValueMax)
            timerValueMax = timerValue;
        
        // Update is paused during this tween, so its own writes to fillAmount do not conflict with
        // the 1 s fill.
        timerSlider.DOFillAmount(timerValue / timerValueMax, 1).SetEase(Ease.Linear).Play();

        yield return new WaitForSeconds(1);
        mask.GetComponent<SpriteRenderer>().DOFade(0 , 0.3f).Play();
        yield return new WaitForSeconds(0.3f);

        isPause                       = false;
        GameController.Instance.isGameOver = false;
        effect.SetActive(false);
        isUseTool1 = false;
        ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask , mask);
        mask = null;
    }
}

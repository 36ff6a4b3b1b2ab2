/*
 * Main-menu scene state that, on its first construction, starts four independent icon downloads,
 * each a two-step coroutine chain run on ManagerSceneState. Each chain fetches a '*'-separated
 * list and turns pairs of entries into icon images. Each image comes from a local PNG cache, or is
 * downloaded and then cached. The sprites and their paired entry strings go into index-aligned
 * static lists. Afterwards each list pair is reordered by counts stored in PlayerPrefs, a success
 * flag is set when enough icons arrived, and a static callback tells waiting UI the load finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Scene01Main : SceneBase
{
    /// <summary>
    /// Raw '*'-split response: even indexes hold image URLs, and odd ones hold a link whose text
    /// after '=' is the id used for caching.
    /// </summary>
    private string[] moreGameUrlText;
    /// <summary>
    /// Set only when at least one big icon and four small icons have loaded.
    /// </summary>
    public static bool isLoadMoreGameIconSuccess = false;
    /// <summary>
    /// Per-scene hooks invoked when the more-game load finishes; the handler LoadMoreGameInfo
    /// registers clears them on every scene change.
    /// </summary>
    public static System.Action ShowMoreGameTipOnMain;
    public static System.Action ShowMoreGameTipOnLevel;
    public static System.Action ShowMoreGameTipOnPlay;
    /// <summary>
    /// Static guard so the downloads start once per run, however many Scene01Main instances are
    /// built.
    /// </summary>
    private static bool loadIcon = false;
    /// <summary>
    /// The four lists stay index-aligned: a big sprite at index k belongs to
    /// moreGameBigDownloadPath[k], and the small pair works the same way.
    /// </summary>
    public static System.Collections.Generic.List<Sprite> moreGameBigIconSprite = new System.Collections.Generic.List<Sprite>();
    public static System.Collections.Generic.List<Sprite> moreGameSmallIconSprite = new System.Collections.Generic.List<Sprite>();
    public static System.Collections.Generic.List<string> moreGameBigDownloadPath = new System.Collections.Generic.List<string>();
    public static System.Collections.Generic.List<string> moreGameSmallDownloadPath = new System.Collections.Generic.List<string>();


    /// <summary>
    /// Pairs are reversed here compared with the more-game list: entry 2k is the '='-link and entry
    /// 2k+1 the image URL.
    /// </summary>
    private string[] downloadADUrlText;
    public static bool isLoadDownloadADIconSuccess = false;
    /// <summary>
    /// Raised after every download-ad load, whether or not any icon arrived.
    /// </summary>
    public static System.Action OnLoadDownloadADIconEnd;
    public static System.Collections.Generic.List<Sprite> downloadADIconSprite = new System.Collections.Generic.List<Sprite>();
    public static System.Collections.Generic.List<string> downloadADDownloadPath = new System.Collections.Generic.List<string>();


    private string[] pauseADUrlText;
    public static bool isLoadPauseADIconSuccess = false;
    /// <summary>
    /// Raised when the pause-ad load ends, success or not.
    /// </summary>
    public static System.Action OnLoadPauseADIconEnd;
    public static System.Collections.Generic.List<Sprite> pauseADIconSprite = new System.Collections.Generic.List<Sprite>();
    public static System.Collections.Generic.List<string> pauseADDownloadPath = new System.Collections.Generic.List<string>();


    /// <summary>
    /// After the filter and shift in its two loaders, pairs follow the download-ad layout: link
    /// first, image second.
    /// </summary>
    private string[] moreGameOnBottomUrlText;
    public static bool isLoadMoreGameOnBottomIconSuccess = false;
    public static System.Action OnLoadMoreGameOnBottomIconEnd;
    public static System.Collections.Generic.List<Sprite> moreGameOnBottomIconSprite = new System.Collections.Generic.List<Sprite>();
    public static System.Collections.Generic.List<string> moreGameOnBottomDownloadPath = new System.Collections.Generic.List<string>();


    /// <summary>
    /// Entries whose id equals this are skipped, so the running game never lists itself.
    /// </summary>
    private string gameName = "connect.pipes.pipeline.free.game";

    /// <summary>
    /// Endpoints for the four lists; each response is read as plain text split on '*'.
    /// </summary>
    private string moreGameUrl = "http://www.gameads.example/ad/new_more/new_more.php";
    private string downloadADUrl = "http://www.gameads.example/newgame/bigad.php?id=1&lang=zh";
    private string pauseADUrl = "http://www.gameads.example/left_ad/left_ad.php?id=1&lang=en";
    private string moreGameOnBottomUrl = "http://www.gameads.example/ad/get_games_from_cocos2d.php?id=0&lang=zh";


    /// <summary>
    /// Scene01Main is a plain class, not a MonoBehaviour, so its coroutines run on the
    /// ManagerSceneState instance.
    /// </summary>
    public Scene01Main()
    {
        sceneName = SceneName.Main;

        if (!loadIcon)
        {
            // The flag is set before starting so that a second construction does nothing; the four
            // chains then run in parallel and may finish in any order.
            loadIcon = true;

            ManagerSceneState.Instance.StartCoroutine(LoadMoreGameInfo());

            ManagerSceneState.Instance.StartCoroutine(LoadDownLoadADInfo());

            ManagerSceneState.Instance.StartCoroutine(LoadPauseADInfo());

            ManagerSceneState.Instance.StartCoroutine(LoadMoreGameOnBottomInfo());
        }
    }

    #region 基本功能
    public override void OnStateStart()
    {
        // Starts the background music each time the main scene state starts.
        ManagerAudio.Instance.PlayMusic(MusicName.BGM);
    }

    public override void OnStateUpdate()
    {

    }

    public override void OnStateDestroy()
    {

    }

    private void ButtonEventLogIn()
    {

    }
    #endregion

    #region 更多游戏
    public System.Collections.IEnumerator LoadMoreGameInfo()
    {
        // Registered once, because of the constructor guard. Each time ManagerSceneState raises
        // OnChangeStateEnd, this handler nulls the three tip hooks, so a hook set by a scene that
        // was left is not called later.
        ManagerSceneState.Instance.OnChangeStateEnd +=
        () =>
        {
            ShowMoreGameTipOnMain = null;
            ShowMoreGameTipOnLevel = null;
            ShowMoreGameTipOnPlay = null;
        };

        WWW text = new WWW(moreGameUrl);
        // An empty response trims to "", which splits into one entry, so the icon loop below runs
        // zero times.
        yield return text;
        moreGameUrlText = text.text.Trim().Split('*');

        // Started only after the list is parsed, because the icon loader reads moreGameUrlText.
        ManagerSceneState.Instance.StartCoroutine(LoadMoreGameIconSprite());
    }

    System.Collections.IEnumerator LoadMoreGameIconSprite()
    {
        // Walks the list in pairs; an odd trailing entry is ignored because Length / 2 rounds
        // down, e.g. 5 entries give 2 pairs.
        for (int i = 0; i < moreGameUrlText.Length / 2; i++)
        {
            // The id after '=' must differ from gameName and be a single file-name segment, since
            // it is built into a cache path; each odd entry is expected to contain '='.
            if (moreGameUrlText[i * 2 + 1].Split('=')[1] != gameName && IsFileNameSegment(moreGameUrlText[i * 2 + 1].Split('=')[1]))
            {
                bool isLoadTextureSuccess = true;

                Texture2D texture;

                // An image URL ending in "b.jpg" marks a big icon, and anything else counts as
                // small.
                if (moreGameUrlText[i * 2].EndsWith("b.jpg"))
                {
                    texture = new Texture2D(655, 287);
                }
                else
                {
                    texture = new Texture2D(312, 198);
                }

                // Tries the cached copy first: one PNG per id under persistentDataPath, prefixed
                // "MoreGame".
                WWW loadLocalTexture = new WWW("file:///" + Application.persistentDataPath + "/MoreGame" + moreGameUrlText[i * 2 + 1].Split('=')[1] + ".png");

                yield return loadLocalTexture;

                if (loadLocalTexture.error == null)
                {
                    texture = loadLocalTexture.texture;
                }
                else
                {
                    // On a cache miss, downloads from the image URL and, on success, writes the
                    // image back as a PNG so the next run loads it locally.
                    WWW loadOnlineTexture = new WWW(moreGameUrlText[i * 2]);

                    yield return loadOnlineTexture;

                    if (loadOnlineTexture.error == null)
                    {
                        texture = loadOnlineTexture.texture;

                        string savePath = Application.persistentDataPath + "/MoreGame" + moreGameUrlText[i * 2 + 1].Split('=')[1] + ".png";
                        byte[] bytes = texture.EncodeToPNG();
                        System.IO.File.WriteAllBytes(savePath, bytes);
                    }
                    else
                    {
                        // Neither source worked, so this pair is skipped and adds nothing to the
                        // lists.
                        isLoadTextureSuccess = false;
                    }
                }

                if (isLoadTextureSuccess)
                {
                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    // Stores the whole '='-link entry, not just the id; SortIcon later uses it as
                    // a PlayerPrefs key.
                    string downLoadUrl = moreGameUrlText[i * 2 + 1];

                    if (moreGameUrlText[i * 2].EndsWith("b.jpg"))
                    {
                        moreGameBigIconSprite.Add(sprite);
                        moreGameBigDownloadPath.Add(downLoadUrl);
                    }
                    else
                    {
                        moreGameSmallIconSprite.Add(sprite);
                        moreGameSmallDownloadPath.Add(downLoadUrl);
                    }
                }
            }
        }

        // Both thresholds must be met; otherwise the flag stays false and the lists keep download
        // order, though they may already hold some icons.
        if (moreGameBigIconSprite.Count >= 1 && moreGameSmallIconSprite.Count >= 4)
        {
            isLoadMoreGameIconSuccess = true;

            SortIcon(ref moreGameBigIconSprite, ref moreGameBigDownloadPath);

            SortIcon(ref moreGameSmallIconSprite, ref moreGameSmallDownloadPath);
        }

        // Only the hook matching the currently active scene fires; other scene names fire nothing,
        // and a null hook is skipped.
        switch (ManagerSceneState.Instance.nowScene.sceneName)
        {
            case SceneName.Main:
                if (ShowMoreGameTipOnMain != null)
                {
                    ShowMoreGameTipOnMain();
                }
                break;
            case SceneName.Level:
                if (ShowMoreGameTipOnLevel != null)
                {
                    ShowMoreGameTipOnLevel();
                }
                break;
            case SceneName.Play:
                if (ShowMoreGameTipOnPlay != null)
                {
                    ShowMoreGameTipOnPlay();
                }
                break;
        }
    }
    #endregion

    #region 下载广告
    public System.Collections.IEnumerator LoadDownLoadADInfo()
    {
        WWW text = new WWW(downloadADUrl);
        yield return text;
        downloadADUrlText = text.text.Trim().Split('*');
        ManagerSceneState.Instance.StartCoroutine(LoadDownLoadADIconSprite());
    }

    System.Collections.IEnumerator LoadDownLoadADIconSprite()
    {
        // i runs from 1 to Length/2, so entry i*2-2 is the '='-link and i*2-1 the image URL; e.g.
        // 4 entries give pairs (0,1) and (2,3).
        for (int i = 1; i <= downloadADUrlText.Length / 2; i++)
        {
            if (downloadADUrlText[i * 2 - 2].Split('=')[1] != gameName && IsFileNameSegment(downloadADUrlText[i * 2 - 2].Split('=')[1]))
            {
                bool isLoadTextureSuccess = true;

                Texture2D texture = new Texture2D(655, 287);

                // The "DownLoadAD" prefix keeps these cache files apart from other icon sets that
                // use the same id.
                WWW loadLocalTexture = new WWW("file:///" + Application.persistentDataPath + "/DownLoadAD" + downloadADUrlText[i * 2 - 2].Split('=')[1] + ".png");

                yield return loadLocalTexture;

                if (loadLocalTexture.error == null)
                {
                    texture = loadLocalTexture.texture;
                }
                else
                {
                    WWW loadOnlineTexture = new WWW(downloadADUrlText[i * 2 - 1]);

                    yield return loadOnlineTexture;

                    if (loadOnlineTexture.error == null)
                    {
                        texture = loadOnlineTexture.texture;

                        string savePath = Application.persistentDataPath + "/DownLoadAD" + downloadADUrlText[i * 2 - 2].Split('=')[1] + ".png";
                        byte[] bytes = texture.EncodeToPNG();
                        System.IO.File.WriteAllBytes(savePath, bytes);
                    }
                    else
                    {
                        isLoadTextureSuccess = false;
                    }
                }

                if (isLoadTextureSuccess)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    string downloadUrl = downloadADUrlText[i * 2 - 2];

                    downloadADIconSprite.Add(sprite);
                    downloadADDownloadPath.Add(downloadUrl);
                }
            }
        }

        // One icon is enough here, and this check also guarantees SortIcon gets at least one
        // entry.
        if (downloadADIconSprite.Count >= 1)
        {
            isLoadDownloadADIconSuccess = true;

            SortIcon(ref downloadADIconSprite, ref downloadADDownloadPath);
        }

        // Fires even when nothing loaded, so listeners should check isLoadDownloadADIconSuccess.
        if (OnLoadDownloadADIconEnd != null)
        {
            OnLoadDownloadADIconEnd();
        }
    }
    #endregion

    #region 暂停广告
    public System.Collections.IEnumerator LoadPauseADInfo()
    {
        WWW text = new WWW(pauseADUrl);
        yield return text;
        pauseADUrlText = text.text.Trim().Split('*');
        ManagerSceneState.Instance.StartCoroutine(LoadPauseADIconSprite());
    }

    System.Collections.IEnumerator LoadPauseADIconSprite()
    {
        // Uses the same pair layout and the same cache-then-download flow as the download-ad
        // loader, with the prefix "Pause".
        for (int i = 1; i <= pauseADUrlText.Length / 2; i++)
        {
            if (pauseADUrlText[i * 2 - 2].Split('=')[1] != gameName && IsFileNameSegment(pauseADUrlText[i * 2 - 2].Split('=')[1]))
            {
                bool isLoadTextureSuccess = true;

                Texture2D texture = new Texture2D(421, 436);

                WWW loadLocalTexture = new WWW("file:///" + Application.persistentDataPath + "/Pause" + pauseADUrlText[i * 2 - 2].Split('=')[1] + ".png");

                yield return loadLocalTexture;

                if (loadLocalTexture.error == null)
                {
                    texture = loadLocalTexture.texture;
                }
                else
                {
                    WWW loadOnlineTexture = new WWW(pauseADUrlText[i * 2 - 1]);

                    yield return loadOnlineTexture;

                    if (loadOnlineTexture.error == null)
                    {
                        texture = loadOnlineTexture.texture;

                        string savePath = Application.persistentDataPath + "/Pause" + pauseADUrlText[i * 2 - 2].Split('=')[1] + ".png";
                        byte[] bytes = texture.EncodeToPNG();
                        System.IO.File.WriteAllBytes(savePath, bytes);
                    }
                    else
                    {
                        isLoadTextureSuccess = false;
                    }
                }

                if (isLoadTextureSuccess)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    string downloadUrl = pauseADUrlText[i * 2 - 2];

                    pauseADIconSprite.Add(sprite);
                    pauseADDownloadPath.Add(downloadUrl);
                }
            }
        }

        // One sprite suffices to set the flag and sort.
        if (pauseADIconSprite.Count >= 1)
        {
            isLoadPauseADIconSuccess = true;

            SortIcon(ref pauseADIconSprite, ref pauseADDownloadPath);
        }

        // Fires whether or not any icons loaded.
        if (OnLoadPauseADIconEnd != null)
        {
            OnLoadPauseADIconEnd();
        }
    }
    #endregion

    #region 底部更多游戏
    public System.Collections.IEnumerator LoadMoreGameOnBottomInfo()
    {
        WWW text = new WWW(moreGameOnBottomUrl);
        yield return text;
        moreGameOnBottomUrlText = text.text.Trim().Split('*');

        System.Collections.Generic.List<string> tempString = new System.Collections.Generic.List<string>();

        for (int i = 0; i < moreGameOnBottomUrlText.Length; i++)
        {
            if (moreGameOnBottomUrlText[i].StartsWith("http://") || moreGameOnBottomUrlText[i].StartsWith("market://"))
            {
                tempString.Add(moreGameOnBottomUrlText[i]);
            }
        }

        // Copies the kept entries into a new array sized exactly to their count.
        moreGameOnBottomUrlText = new string[tempString.Count];

        for (int i = 0; i < moreGameOnBottomUrlText.Length; i++)
        {
            moreGameOnBottomUrlText[i] = tempString[i];
        }

        ManagerSceneState.Instance.StartCoroutine(LoadMoreGameOnBottomIconSprite());
    }

    System.Collections.IEnumerator LoadMoreGameOnBottomIconSprite()
    {
        // Shifts every entry left by one, dropping the first and leaving the last slot duplicated;
        // e.g. [a,b,c,d,e] becomes [b,c,d,e,e], read as pairs (b,c) and (d,e).
        for (int i = 0; i < moreGameOnBottomUrlText.Length - 1; i++)
        {
            moreGameOnBottomUrlText[i] = moreGameOnBottomUrlText[i + 1];
        }

        // Pairs then follow the link-first, image-second layout.
        for (int i = 1; i <= moreGameOnBottomUrlText.Length / 2; i++)
        {
            if (moreGameOnBottomUrlText[i * 2 - 2].Split('=')[1] != gameName && IsFileNameSegment(moreGameOnBottomUrlText[i * 2 - 2].Split('=')[1]))
            {
                bool isLoadTextureSuccess = true;

                Texture2D texture = new Texture2D(72, 72);

                // Uses the prefix "MoreGameOnBottom" for this set's cache files.
                WWW loadLocalTexture = new WWW("file:///" + Application.persistentDataPath + "/MoreGameOnBottom" + moreGameOnBottomUrlText[i * 2 - 2].Split('=')[1] + ".png");

                yield return loadLocalTexture;

                if (loadLocalTexture.error == null)
                {
                    texture = loadLocalTexture.texture;
                }
                else
                {
                    WWW loadOnlineTexture = new WWW(moreGameOnBottomUrlText[i * 2 - 1]);

                    yield return loadOnlineTexture;

                    if (loadOnlineTexture.error == null)
                    {
                        texture = loadOnlineTexture.texture;

                        string savePath = Application.persistentDataPath + "/MoreGameOnBottom" + moreGameOnBottomUrlText[i * 2 - 2].Split('=')[1] + ".png";
                        byte[] bytes = texture.EncodeToPNG();
                        System.IO.File.WriteAllBytes(savePath, bytes);
                    }
                    else
                    {
                        isLoadTextureSuccess = false;
                    }
                }

                if (isLoadTextureSuccess)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    string downloadUrl = moreGameOnBottomUrlText[i * 2 - 2];

                    moreGameOnBottomIconSprite.Add(sprite);
                    moreGameOnBottomDownloadPath.Add(downloadUrl);
                }
            }
        }

        // One icon is enough to set the flag and sort.
        if (moreGameOnBottomIconSprite.Count >= 1)
        {
            isLoadMoreGameOnBottomIconSuccess = true;

            SortIcon(ref moreGameOnBottomIconSprite, ref moreGameOnBottomDownloadPath);
        }

        // Fires whether or not any icons loaded.
        if (OnLoadMoreGameOnBottomIconEnd != null)
        {
            OnLoadMoreGameOnBottomIconEnd();
        }
    }
    #endregion

    /// <summary>
    /// Returns true only when the name holds no character the platform forbids in file names and no
    /// slash or backslash, so appending it to a folder path cannot add a directory level.
    /// </summary>
    private static bool IsFileNameSegment(string name)
    {
        return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
            && name.IndexOf('/') < 0
            && name.IndexOf('\\') < 0;
    }

    /// <summary>
    /// Stable insertion sort of path by PlayerPrefs.GetInt(path), ascending, with 0 for keys never
    /// stored; each sprite moves with its path so both lists stay aligned. E.g. counts [3,1,2] end
    /// as [1,2,3]. Needs at least one entry, since it seeds the result with index 0.
    /// </summary>
    private void SortIcon(ref System.Collections.Generic.List<Sprite> sprite, ref System.Collections.Generic.List<string> path)
    {
        System.Collections.Generic.List<string> tempPath = new System.Collections.Generic.List<string>();

        System.Collections.Generic.List<Sprite> tempSprite = new System.Collections.Generic.List<Sprite>();


        tempPath.Add(path[0]);

        tempSprite.Add(sprite[0]);


        for (int i = 1; i < path.Count; i++)
        {
            bool isAdded = false;

            // Scans from the back and inserts after the last entry whose count is not greater, so
            // equal counts keep their original order.
            for (int j = tempPath.Count - 1; j >= 0; j--)
            {
                if (PlayerPrefs.GetInt(path[i]) >= PlayerPrefs.GetInt(tempPath[j]))
                {
                    isAdded = true;
                    tempPath.Insert(j + 1, path[i]);
                    tempSprite.Insert(j + 1, sprite[i]);
                    break;
                }
            }

            // Smaller than every entry placed so far, so it goes to the front.
            if (!isAdded)
            {
                tempPath.Insert(0, path[i]);
                tempSprite.Insert(0, sprite[i]);
            }
        }

        // Clears and refills the same list objects, so any other reference to these static lists
        // sees the new order.
        path.Clear();

        sprite.Clear();


        path.AddRange(tempPath);

        sprite.AddRange(tempSprite);
    }
}

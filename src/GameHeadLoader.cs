/*
 * Caches player head textures by player UUID, backed by PNG files and an IconConfig.ini list of
 * UUID-to-URL entries in the Icon folder under the persistent data path. Awake sets the static
 * Instance and loads that list, keeping only entries whose PNG exists. LoadHead serves a texture
 * from memory, reads the local file when the stored URL matches, or downloads when the URL differs
 * or nothing is cached. LoadHeadComplete caches each result, records its URL in memory and in the
 * ini file, and assigns it to the RawImage.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using System.IO;

public class GameHeadLoader : MonoBehaviour {

    /// <summary>
    /// Static and keyed by player UUID, so every instance shares the same texture cache.
    /// </summary>
    private static Dictionary<string, Texture2D> savePic = new Dictionary<string, Texture2D>();//存储图片

    private static Dictionary<string,string> picUrlList = new Dictionary<string, string>();//存储对应的图片Url数据

    /// <summary>
    /// LoadHeadComplete hands a finished texture to every waiting RawImage whose URL matches, then
    /// removes those entries.
    /// </summary>
    private static Dictionary<RawImage, string> waitUI = new Dictionary<RawImage, string>();//存储需要显示图片但图片未加载好的RawImage对象

    private static List<string> audioList = new List<string>();
    public static GameHeadLoader Instance;

    void Awake()
    {
        Instance = this;

        InitData();
    }

    private void InitData()
    {
        string rootPath = Application.persistentDataPath;
        rootPath = rootPath.Replace("\\", "/");

        PellaViaGame_INIParser parser = new PellaViaGame_INIParser ();
        if (!Directory.Exists(string.Format("{0}/Icon", rootPath)))
        {
            Directory.CreateDirectory(string.Format("{0}/Icon", rootPath));
            File.SetAttributes(string.Format("{0}/Icon", rootPath), FileAttributes.Normal);
        }
        parser.Open(string.Format("{0}/Icon/IconConfig.ini", rootPath));
        Dictionary<string, string> headSection = parser.GetOneSection("IconList");
        if (headSection != null)
        {
            foreach (KeyValuePair<string, string> kVP in headSection)
            {
                // A URL is remembered only when its PNG is on disk, so a listed UUID without a
                // file is downloaded again.
                if (File.Exists(string.Format("{0}/Icon/{1}.png", rootPath, kVP.Key)))
                {
                    picUrlList[kVP.Key] = kVP.Value;
                }
            }
        }
        parser.Close();
    }
    /// <summary>
    /// 加载头像，先从缓存中获取头像。
    /// </summary>
    /// <param name="headUrl">Head URL.</param>
    /// <param name="head">Head.</param>
    /// <param name="playerUUID">Player UUID.</param>
    public void LoadHead(string headUrl, RawImage head, string playerUUID)
    {
        if (string.IsNullOrEmpty(headUrl))
        {
            return;
        }

        if (null == head)
        {
            return;
        }

        string rootPath = Application.persistentDataPath;
        rootPath = rootPath.Replace("\\", "/");
        rootPath = string.Format("{0}/Icon/{1}.png", rootPath, playerUUID);

        // Example: a UUID recorded with URL A but requested with URL B is downloaded again;
        // requested with A and not yet in memory, it is read from the local PNG.
        if (picUrlList.ContainsKey (playerUUID))
        {
            if (picUrlList [playerUUID] != headUrl)
            {
                LoadHeadAsync(head, headUrl, rootPath, playerUUID);
                return;
            }
            else
            {
                if (!savePic.ContainsKey(playerUUID))
                {
                    //小图存储
                    rootPath = "file://" + rootPath;
                    StartCoroutine(LoadHeadFromLocal(head, headUrl, rootPath, playerUUID));
                    return;
                }
            }
        }

        // Reached when the UUID has no recorded URL, or is already in memory with a matching URL.
        if (savePic.ContainsKey(playerUUID))
        {
            head.texture = savePic[playerUUID];
        }
        else
        {
            LoadHeadAsync(head, headUrl, rootPath, playerUUID);
        }
    }

    /// <summary>
    /// 从本地获取头像
    /// </summary>
    /// <returns>The head from local.</returns>
    /// <param name="head">Head.</param>
    /// <param name="downloadUrl">Download URL.</param>
    /// <param name="fileAbsolutePath">File absolute path.</param>
    /// <param name="playerUUID">Player UUID.</param>
    private IEnumerator LoadHeadFromLocal(RawImage head,string downloadUrl ,string fileAbsolutePath, string playerUUID)
    {
        WWW www = new WWW(fileAbsolutePath);
        yield return www;
        // On a read error nothing is assigned and nothing is cached.
        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                LoadHeadComplete(head, www.texture, downloadUrl, playerUUID);
            }
        }
    }
    /// <summary>
    /// 异步下载头像
    /// </summary>
    /// <param name="head">Head.</param>
    /// <param name="downloadUrl">Download URL.</param>
    /// <param name="fileAbsolutePath">File absolute path.</param>
    /// <param name="playerUUID">Player UUID.</param>
    public void LoadHeadAsync(RawImage head, string downloadUrl, string fileAbsolutePath, string playerUUID)
    {
        LogSys.Log ("LoadHead Start:" + downloadUrl);
        // The texture is downloaded to the PNG path for this UUID; errorCode is not checked, and
        // LoadHeadComplete returns early when the texture is null.
        PellaViaGame_AsyncHttpUpDown.getInstance().DownloadTexture(downloadUrl, fileAbsolutePath, (int errorCode, Texture2D tex2d) =>
        {
            LoadHeadComplete(head, tex2d, downloadUrl, playerUUID);
        });
    }

    private void LoadHeadComplete(RawImage head, Texture2D tex2d, string downloadUrl, string playerUUID)
    {
        // A destroyed or missing RawImage, or a missing texture, stops here before anything is
        // cached.
        if (null == head || null == tex2d)
        {
            return;
        }
        LogSys.Log ("LoadHead5");
        savePic[playerUUID] = tex2d;
        if (picUrlList.ContainsKey(playerUUID))
        {
            picUrlList[playerUUID] = downloadUrl;
        }
        else
        {
            picUrlList.Add(playerUUID, downloadUrl);
        }

        // Matches are collected first and removed afterwards, because a Dictionary cannot be
        // modified while it is being enumerated.
        List<RawImage> uiKeyCacheList = new List<RawImage>();
        foreach (KeyValuePair<RawImage, string> kvp in waitUI)
        {
            if (kvp.Key != head && kvp.Value == downloadUrl)
            {
                kvp.Key.texture = tex2d;
                uiKeyCacheList.Add(kvp.Key);
            }
        }

        for (int i = 0; i < uiKeyCacheList.Count; i++)
        {
            waitUI.Remove (uiKeyCacheList [i]);
        }

        waitUI.Remove (head);
        LogSys.Log ("LoadHead6");

        PellaViaGame_INIParser parser = new PellaViaGame_INIParser ();

        string rootPath = Application.persistentDataPath;
        parser.Open (string.Format ("{0}/Icon/IconConfig.ini", rootPath));
        // Writing the UUID and URL lets the next InitData find this entry, provided the PNG
        // exists.
        parser.WriteValue ("IconList", playerUUID, downloadUrl);
        parser.Close ();
        head.texture = tex2d;
    }
}

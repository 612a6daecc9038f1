/*
 * Shares one header and footer UI root across scenes through the Instance property. Instance first
 * looks in the scene, then creates the prefab from Resources and refreshes the header. Each frame
 * it places the header and footer at mirrored heights worked out from the UIRoot's manual size.
 * Its header setters forward to the HeaderManager on the header object and do nothing when that is
 * missing. The cached instance lasts until ResetInstance clears it.
 */
using UnityEngine;

using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;

/// <summary>
/// ヘッダーフッターマネージャー
/// </summary>
public class HeaderFooterManager : MonoBehaviour {
    /// <summary>
    /// ヘッダーオブジェクト
    /// </summary>
    [SerializeField]
    GameObject headerObject;

    /// <summary>
    /// フッターオブジェクト
    /// </summary>
    [SerializeField]
    GameObject footerObject;	

    /// <summary>
    /// Cache behind Instance, set by the first lookup or creation.
    /// </summary>
    private static HeaderFooterManager _instance;

    private static float updateCounter = 0;

    public void ShowHeaderFooter()
    {
        this.gameObject.SetActive(true);
    }

    public void HideHeaderFooter()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowHeader()
    {
        headerObject.SetActive(true);
    }
    public void HideHeader()
    {
        headerObject.SetActive(false); 
    }
    public void ShowFooter()
    {
        footerObject.SetActive(true);
    }
    public void HideFooter()
    {
        footerObject.SetActive(false);
    }
    
    /// <summary>
    /// ヘッダー情報の更新を行うメソッドです。
    /// </summary>
    public void UpdateHeaderView()
    {
        // Pulls the current player data from the repository and pushes nickname, level, the total
        // count from matsuAllCountForView and the exp bar into the header in one pass.
        PlayerInfo myplayerinfo = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();
        SetNicknameLabelText(myplayerinfo.nickname);
        SetRankLabelText(myplayerinfo.level);
        SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuAllCountForView);
        SetExpBar();
    }
    
    /// <summary>
    /// ニックネーム情報の文字列を変更するメソッドです。
    /// </summary>
    /// <param name="value">ニックネームの文字列</param>
    public void SetNicknameLabelText(string value)
    {
        // headerManger calls GetComponent on each access, so each setter looks the component up
        // again.
        if (headerManger != null)
        {
            headerManger.SetNicknameLabelText(value);
        }
    }

    /// <summary>
    /// ランク情報の表示を変更するメソッドです。
    /// 松の声オブジェクトに付与されているHeaderManagerのSetRankLabelTextメソッドの呼び出しです
    /// </summary>
    /// <param name="value">ランク情報</param>
    public void SetRankLabelText(int value)
    {
        if (headerManger != null)
        {
            headerManger.SetRankLabelText(value);
        }
    }

    public void SetExpBar()
    {
        if (headerManger != null)
        {
            headerManger.SetExpBar();
        }
    }

    /// <summary>
    /// 松情報の表示を変更するメソッドです。
    /// 松オブジェクトに付与されているHeaderManagerのSetMatsuLabelTextメソッドの呼び出しです
    /// </summary>
    /// <param name="value">松情報</param>
    public void SetMatsuLabelText(int value)
    {
        if (headerManger != null)
        {
            headerManger.SetMatsuLabelText(value);
        }
    }

    /// <summary>
    /// ライフ情報の表示を変更するメソッドです。
    /// ライフオブジェクトに付与されているHeaderManagerのSetLifeLabelTextメソッドの呼び出しです
    /// </summary>
    /// <param name="value">ライフ情報</param>
    public void SetLifeLabelText(int value)
    {
        if (headerManger != null)
        {
            headerManger.SetLifeLabelText(value);
        }
    }

    /// <summary>
    /// ライフ回復時間の表示を変更するメソッドです
    /// ライフオブジェクトに付与されているHeaderManagerのSetRecoverTimeLabelTextメソッドの呼び出しです
    /// </summary>
    /// <param name="time"></param>
    public void SetRecoverTimeLabelText(int time)
    {
        if(headerManger != null)
        {
            headerManger.SetRecoverTimeLabelText(time);
        }
    }

    /// <summary>
    /// ヘッダーマネージャーを返すプロパティです。
    /// </summary>
    public HeaderManager headerManger
    {
        get
        {
            // Null when the header object is not assigned, and also when it has no HeaderManager
            // component.
            return headerObject != null ? headerObject.GetComponent<HeaderManager>() : null;
        }
    }

    /// <summary>
    /// フッターマネージャーを返すプロパティです。
    /// </summary>
    public FooterManager footerManger
    {
        get
        {
            return footerObject != null ? footerObject.GetComponent<FooterManager>() : null;
        }
    }

    public static HeaderFooterManager Instance
    {
        get
        {
            // A scene search runs only while the cache is empty. A newly created prefab gets its
            // header filled at once, while a found object is returned as it is.
            if (_instance == null)
            {
                _instance = FindObjectOfType<HeaderFooterManager>();

                if(_instance == null)
                {
                    var obj = (GameObject)Instantiate(Resources.Load("LoadAssets/HeaderFooter UI Root"));
                    _instance = obj.GetComponent<HeaderFooterManager>();
                    _instance.UpdateHeaderView();
                }
            }
            return _instance;
        }
    }
    public static void ResetInstance()
    {
        // Clears only the cache and leaves the object alone, so the next Instance access searches
        // the scene again.
        _instance = null;
    }

    public void Update()
    {
        // Runs every frame, so header and footer follow any change to the root's manual size.
        var root = GetComponent("UIRoot") as UIRoot;
        if(root != null)
        {
            var width = root.manualWidth;
            var height = root.manualHeight;
            float halfHeight = height/2f;
            // edgeY is half the height minus 480 scaled by width/640. Width 640 and height 1136
            // give 568 - 480 = 88, so the header sits at y 88 and the footer at y -88.
            float edgeY = halfHeight-480*(float)width/640;
            headerObject.transform.localPosition = new Vector3(0,edgeY,999);
            footerObject.transform.localPosition = new Vector3(0,-1*edgeY,999);
        }
    }

    static void AddItem(string itemID)
    {
        int addItemCount = 0;
        
        string[] id = itemID.Split(new char[]{'_'});
        addItemCount = int.Parse(id[1]);
    }
}

/*
 * Decides whether the banner ad is shown. On start it turns ads off if the player already owns the
 * banner-removal item, otherwise it shows the banner through the plugin manager; each frame after
 * that it checks for the purchase and hides the banner when it appears.
 */
using UnityEngine;

public class AdvertisementManager :SingletonMonoBehaviour<AdvertisementManager> {
    public const int AdvertisementHeight  = 100; 
    private bool _isAdvertisement = true;
	[SerializeField]
	private GameObject spriteObject;
    private bool isChange = false;
    private bool currentValue = false;

    public bool isAdvertisement
    {
	get
        {
            return _isAdvertisement;
        }
    }
	
	void Start () {
        if(Game.Scripts.Common.Data.ItemDataRepositories.Instance.GetItemCount(Game.Scripts.Common.Data.ItemDataRepositories.DELETE_BANNER) > 0)
        {
            currentValue = true;
            _isAdvertisement = false;
        }
        else
        {
            currentValue =false;
            _isAdvertisement = true;
            Singleton<PluginManager>.Instance.ShowBanner();
        }

	}
	
	void Update ()
    {
        // currentValue latches to true once ads are off, so HideBanner runs at most once per
        // instance and the purchase check stops.
        if (!currentValue && Game.Scripts.Common.Data.ItemDataRepositories.Instance.IsBoughtDeleteBanner())
        {
            Singleton<PluginManager>.Instance.HideBanner();
            currentValue = true;
            _isAdvertisement = false;
        }
	
    }
}

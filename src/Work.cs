/*
 * Test scene for voice playback. Start waits for AppDirector setup and then API.GetAllData before
 * calling Initialize, so the native link is set up only after all data has loaded. Button1 sets
 * the player's character id to 1100 and prepares the puzzle result voices, and Button2 plays the
 * max-level-up voice.
 */
using UnityEngine;
using Game.Scripts.Common.Base;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Qualaro.Unity.Native;
using System.Collections.Generic;

public class Work : MtSceneBase
{
    private	bool flg;

	public List<GameObject>	buttons;
	public List<GameObject>	freeObjects;

	public int	count1;
	public int	count2;

    private GameObject animationObj;

    // 入力があった事を知らせる用.
    private float _lastModifiedTime;

	#region Unity event method

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

        AppDirector.Instance.Setup( ( int result ) =>
        {
            Qualaro.Unity.Utils.QUALARO_Debug.Log( "セットアップ終了" );

            API.GetAllData( () =>
            {
                Initialize();
            } );
        } );
    }

	public override bool Initialize()
	{
		if( !base.Initialize() ) return false;

		// AFWのネイティブクラスを初期化
		QUALARO_NativeLink.Init();

		return true;
	}

	public override void Update()
	{
            base.Update();

        }

    #endregion

    #region Event handler

    /// <summary>
    /// Dispatches on the clicked object's name and logs it; names other than Button1 and Button2 do
    /// nothing.
    /// </summary>
    public void OnClickEvent( GameObject obj )
    {
        if( obj != null )
        {
            var targetName = obj.gameObject.name;

            Debug.Log( "OnClickEvent() targetName => " + targetName );

            switch( targetName )
            {
            case "Button1":

                PlayerRepositories.Instance.GetMyPlayerInfo(false).characterId = 1100;

                AppSound.SetupPuzzleResultVoices(
                    delegate( string name )
                    {
                        Debug.Log("セットアップ終了");
                    }
                );
                break;
            case "Button2":
                AppSound.PlayVoiceForLevelupMax();
                break;
            }
        }
    }

    #endregion
}

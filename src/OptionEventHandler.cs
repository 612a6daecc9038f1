/*
 * Runs the option panel's open and close animations and flips the BGM, SE and auto-save options
 * stored in OptionRepositories. Each option is drawn as an On/Off sprite pair. Start finds every
 * scene object by name and moves the panel above the view and every row to the right. Update then
 * steps them into place by frame number. A close tap resets the shared frame counter and switches
 * Update to the exit sequence; on frame 15 that sequence tells the OptionDialog in _callbackObject
 * to destroy the prefab. Data re-download goes from a YES_NO alert through
 * AlertDialogCloseCallback into the DataRepossession coroutine, which shows and later hides a
 * connecting overlay.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the option panel's open and close animation one step per Update frame, and handles BGM,
/// SE and auto-save toggles and data re-download. All movement is counted in frames, so the speed
/// depends on the frame rate.
/// </summary>
public class OptionEventHandler : MonoBehaviour
{
    /// <summary>
    /// Frame counter shared by both sequences. In the open sequence it counts up from 0 on the
    /// first Update and never stops, though nothing moves after frame 27. OnTapCloseButton sets it
    /// back to 0 for the close sequence, which stops incrementing once it reaches 16.
    /// </summary>
    int _currentFrame = 0;

    /// <summary>
    /// Halftone backdrop behind the panel. Its alpha is the only state the fade-in and fade-out
    /// change.
    /// </summary>
    UI2DSprite _dialogBg;

    /// <summary>
    /// Start assigns the same GameObject as _optionSprite. The frame-stepped drops move it through
    /// this field, and the landing tweens move it through _optionSprite, so both paths act on one
    /// transform.
    /// </summary>
    GameObject _optionAnimation;
    /// <summary>
    /// The On/Off objects of a row sit in the same place and are never hidden. UpdateButtons shows
    /// the current value only by making one of the two sprites fully transparent.
    /// </summary>
    GameObject _bgmButtonOn;
    GameObject _bgmButtonOff;
    GameObject _seButtonOn;
    GameObject _seButtonOff;
    GameObject _autoSaveButtonOn;
    GameObject _autoSaveButtonOff;
    GameObject _RepossessionButton;
    /// <summary>
    /// The row objects. Every slide moves them together with their On and Off sprites by the same
    /// amount on the same frame, so each pair stays lined up with its row.
    /// </summary>
    GameObject _bgmButton;
    GameObject _seButton;
    GameObject _autoSaveButton;

    GameObject _closeButton;

    UI2DSprite _bgmButtonOnSprite;
    UI2DSprite _bgmButtonOffSprite;
    UI2DSprite _seButtonOnSprite;
    UI2DSprite _seButtonOffSprite;
    UI2DSprite _autoSaveButtonOnSprite;
    UI2DSprite _autoSaveButtonOffSprite;

    /// <summary>
    /// Set from outside by OptionDialog.OpenDialog. It is read in one place only: Update on close
    /// frame 15.
    /// </summary>
    public OptionDialog _callbackObject;
    /// <summary>
    /// One-way switch. Nothing in this class sets it back to false. Once it is true, every tap
    /// handler returns early and Update runs only the close sequence.
    /// </summary>
    bool _closeButtonTapped = false;
    GameObject _optionSprite;
    UI2DSprite _optionDialog;

    /// <summary>
    /// Counts the bounce steps of the landing tween chain: 0, 1 and 2 each start a step, and 3 or
    /// more stops the chain.
    /// </summary>
    int _randingCount = 0;

    // Use this for initialization
    void Start()
    {
        // GameObject.Find only returns active objects. If any name looked up in Start is missing
        // or inactive, the result is null and the next member access throws, so later lookups
        // never run.
        GameObject dialogBg = GameObject.Find("optionhalftone");
        _dialogBg = dialogBg.GetComponent<UI2DSprite>();
        // The fade-in starts fully transparent and UpdateHalftone raises it 0.1 per frame. At that
        // rate it reaches the 1.0 clamp in about ten frames.
        _dialogBg.alpha = 0.0f;

        _optionSprite = GameObject.Find("OptionSprite");
        _optionDialog = _optionSprite.GetComponent<UI2DSprite>();

        // The panel starts at y 1120. From frame 8 to frame 14 it drops 150 per frame, 7 × 150 =
        // 1050, ending near y 70, which is where the landing tweens work.
        _optionAnimation = _optionSprite;
        _optionAnimation.transform.localPosition = new Vector3(
            _optionAnimation.transform.localPosition.x,
            1120.0f,
            _optionAnimation.transform.localPosition.z
        );

        _bgmButtonOn = GameObject.Find("BGMButtonOn");
        _bgmButtonOnSprite = _bgmButtonOn.GetComponent<UI2DSprite>();
        _bgmButtonOff = GameObject.Find("BGMButtonOff");
        _bgmButtonOffSprite = _bgmButtonOff.GetComponent<UI2DSprite>();

        _seButtonOn = GameObject.Find("SEButtonOn");
        _seButtonOnSprite = _seButtonOn.GetComponent<UI2DSprite>();
        _seButtonOff = GameObject.Find("SEButtonOff");
        _seButtonOffSprite = _seButtonOff.GetComponent<UI2DSprite>();

        _autoSaveButtonOn = GameObject.Find("AutoSaveButtonOn");
        _autoSaveButtonOnSprite = _autoSaveButtonOn.GetComponent<UI2DSprite>();
        _autoSaveButtonOff = GameObject.Find("AutoSaveButtonOff");
        _autoSaveButtonOffSprite = _autoSaveButtonOff.GetComponent<UI2DSprite>();

        // The re-download button has no On/Off sprites, so it is moved alone.
        // UpdateAutoRepossessionButtonAnimation slides it back on the same frames as the SE and
        // auto-save rows.
        _RepossessionButton = GameObject.Find("RepossessionButton");

        _bgmButton = GameObject.Find("BGMButton");
        _seButton = GameObject.Find("SEButton");
        _autoSaveButton = GameObject.Find("AutoSaveButton");

        _closeButton = GameObject.Find("CloseButton");

        // Every row starts 1000 to the right. It slides back 900 in one frame, then 20 per frame
        // for five frames: 900 + 100 = 1000, back to the layout position.
        _bgmButton.transform.localPosition = new Vector3(
                                                 _bgmButton.transform.localPosition.x + 1000,
                                                 _bgmButton.transform.localPosition.y,
                                                 _bgmButton.transform.localPosition.z
                                             );
        _bgmButtonOn.transform.localPosition = new Vector3(
                                                 _bgmButtonOn.transform.localPosition.x + 1000,
                                                 _bgmButtonOn.transform.localPosition.y,
                                                 _bgmButtonOn.transform.localPosition.z
                                             );
        _bgmButtonOff.transform.localPosition = new Vector3(
                                                _bgmButtonOff.transform.localPosition.x + 1000,
                                                _bgmButtonOff.transform.localPosition.y,
                                                _bgmButtonOff.transform.localPosition.z
                                            );

        _seButton.transform.localPosition = new Vector3(
                                                _seButton.transform.localPosition.x + 1000,
                                                _seButton.transform.localPosition.y,
                                                _seButton.transform.localPosition.z
                                            );
        _seButtonOn.transform.localPosition = new Vector3(
                                                _seButtonOn.transform.localPosition.x + 1000,
                                                _seButtonOn.transform.localPosition.y,
                                                _seButtonOn.transform.localPosition.z
                                            );
        _seButtonOff.transform.localPosition = new Vector3(
                                                 _seButtonOff.transform.localPosition.x + 1000,
                                                 _seButtonOff.transform.localPosition.y,
                                                 _seButtonOff.transform.localPosition.z
                                             );

        _autoSaveButton.transform.localPosition = new Vector3(
                _autoSaveButton.transform.localPosition.x + 1000,
                _autoSaveButton.transform.localPosition.y,
                _autoSaveButton.transform.localPosition.z
            );
        _autoSaveButtonOn.transform.localPosition = new Vector3(
                _autoSaveButtonOn.transform.localPosition.x + 1000,
                _autoSaveButtonOn.transform.localPosition.y,
                _autoSaveButtonOn.transform.localPosition.z
            );
        _autoSaveButtonOff.transform.localPosition = new Vector3(
                _autoSaveButtonOff.transform.localPosition.x + 1000,
                _autoSaveButtonOff.transform.localPosition.y,
                _autoSaveButtonOff.transform.localPosition.z
            );

        // Same +1000 as the option rows, undone by frame 22's -900 and five steps of -20 on frames
        // 23 to 27.
        _RepossessionButton.transform.localPosition = new Vector3(
            _RepossessionButton.transform.localPosition.x + 1000,
            _RepossessionButton.transform.localPosition.y,
            _RepossessionButton.transform.localPosition.z
        );

        // The close button starts 500 higher and comes down 100 per frame on frames 20 to 24, 5 ×
        // 100 = 500.
        _closeButton.transform.localPosition = new Vector3(
                                                   _closeButton.transform.localPosition.x,
                                                   _closeButton.transform.localPosition.y + 500,
                                                   _closeButton.transform.localPosition.z
                                               );

        // Makes the sprites match the stored options before the first frame is drawn.
        UpdateButtons();
    }

    /// <summary>
    /// Each option has both an On and an Off sprite. Only the one that matches the stored value is
    /// opaque, and the other gets alpha 0 so it stays in place but is invisible.
    /// </summary>
    void UpdateButtons()
    {
        // The stored value is read fresh on every call, so the sprites also pick up changes made
        // through OptionDialog or anywhere else. The tint stays white, so the two sprites differ
        // only in alpha.
        if (OptionRepositories.Instance.GetBGMOption())
        {
            _bgmButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
            _bgmButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
        }
        else
        {
            _bgmButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
            _bgmButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
        }

        // Same pattern as BGM: alpha 1 on the sprite that matches the stored SE value, and alpha 0
        // on the other.
        if (OptionRepositories.Instance.GetSEOption())
        {
            _seButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
            _seButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
        }
        else
        {
            _seButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
            _seButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
        }

        // The auto-save pair follows the same rule.
        if (OptionRepositories.Instance.GetAutoSaveOption())
        {
            _autoSaveButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
            _autoSaveButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
        }
        else
        {
            _autoSaveButtonOnSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                0.0f
            );
            _autoSaveButtonOffSprite.color = new Color(
                1.0f,
                1.0f,
                1.0f,
                1.0f
            );
        }
    }

    /// <summary>
    /// No option can change once closing has begun.
    /// </summary>
    public void OnTapBGMButton()
    {
        // Once closing has begun, the stored value and the sprites both stay as they are.
        if (_closeButtonTapped == true)
        {
            return;
        }

        // Reads the current value and writes its inverse. UpdateButtons then reads it again, so
        // the sprites show what was actually stored.
        if (OptionRepositories.Instance.GetBGMOption())
        {
            OptionRepositories.Instance.SetBGMOption(false);
        }
        else
        {
            OptionRepositories.Instance.SetBGMOption(true);
        }
        UpdateButtons();
    }

    public void OnTapSEButton()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }

        if (OptionRepositories.Instance.GetSEOption())
        {
            OptionRepositories.Instance.SetSEOption(false);
        }
        else
        {
            OptionRepositories.Instance.SetSEOption(true);
        }
        UpdateButtons();
    }

    public void OnTapAutoSaveButton()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }

        // Same read-and-invert toggle as BGM and SE, applied to the auto-save option.
        if (OptionRepositories.Instance.GetAutoSaveOption())
        {
            OptionRepositories.Instance.SetAutoSaveOption(false);
        }
        else
        {
            OptionRepositories.Instance.SetAutoSaveOption(true);
        }
        UpdateButtons();
    }

    public void OnTouchDownClose()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }
        // The sprite's transform is the close button's own transform. The scale of 1.2 is press
        // feedback, and OnTouchUpClose sets it back to 1.
        UI2DSprite currentSprite = _closeButton.GetComponent<UI2DSprite>();
        currentSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }

    public void OnTouchUpClose()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }
        // Skipped after the close tap, so a release that comes after OnTapCloseButton leaves the
        // button at whatever scale it had.
        UI2DSprite currentSprite = _closeButton.GetComponent<UI2DSprite>();
        currentSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        // The close sound plays on release, not on press.
        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
    }
    /// <summary>
    /// Switches Update to the close sequence, which counts frames again from 0.
    /// </summary>
    public void OnTapCloseButton()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }
        // The counter is reset before the flag is set, so the next Update starts the close
        // sequence at frame 0. Open animations stop where they are. A row that has not finished
        // sliding in drops from its current x, and the halftone fades from the alpha it had
        // reached.
        _currentFrame = 0;
        _closeButtonTapped = true;
    }


    /// <summary>
    /// Shared callback for the confirm dialog and the result dialogs. buttonIndex 0 returns at
    /// once, and the connecting overlay and download start only once the dialog is IN_CLOSING. As a
    /// result, the OK on a success or error dialog also starts a new download if it is not index 0.
    /// </summary>
    public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        // Index 0 does nothing and still returns true. Every path of this method returns true.
        if (buttonIndex == 0)
        {
            return true;
        }
        if (sts == AlertDialog.CurrentStatus.IN_CLOSING)
        {
            // Both overlay objects must be active for Find to get them. Moving them to y 0 and
            // back to y 2000 is the only way this class shows or hides them.
            GameObject blackPanels = GameObject.Find("ConnectingAnimation");
            // Brings the connecting overlay down to y 0 so it covers the screen during the
            // download.
            blackPanels.transform.localPosition = new Vector3(
                                                      blackPanels.transform.localPosition.x,
                                                      0,
                                                      blackPanels.transform.localPosition.z
                                                  );
            blackPanels = GameObject.Find("connecting_background");
            blackPanels.transform.localPosition = new Vector3(
                                                      blackPanels.transform.localPosition.x,
                                                      0,
                                                      blackPanels.transform.localPosition.z
                                                  );

            // blackPanels now holds connecting_background, so only that object's sprite alpha is
            // set to 1. The same step appears in every hide path.
            UI2DSprite spr = blackPanels.GetComponent<UI2DSprite>();
            spr.alpha = 1.0f;

            // This starts this class's own DataRepossession coroutine, which uses DataDownloader,
            // not OptionDialog's PMDownloader version.
            StartCoroutine(DataRepossession());
        }
        return true;
    }

    /// <summary>
    /// Waits a fixed 3 s after starting, then polls the status once per frame until it is Success
    /// or Error. No timeout is set, so any other status keeps it waiting.
    /// </summary>
    public IEnumerator DataRepossession()
    {
        // The download is started before the 3 s wait. The status is not checked until that wait
        // ends.
        DataDownloader.Instance.StartDownload();
        yield return new WaitForSeconds(3.0f);
        while (true)
        {
            // Only _currentStatus is read. The info object is fetched again each frame, so a
            // change is seen one frame later at most.
            DataDownloadInfo status = DataDownloader.Instance.GetDownloaderStatus();
            if (status._currentStatus == DataDownloader.DownloadStatus.Success)
            {
                // The new data is applied first and then reloaded from the repository, before the
                // result dialog opens.
                DataDownloader.Instance.UpdateData();
                // The repository reload is passed a null callback. The success dialog opens right
                // after this call returns.
                YurushitoRepositories.Instance.AllLoadYurushitoData(null);
                SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(
                    AlertDialogCloseCallback,
                    AlertDialog.ButtonType.OK,
                    "データの再取得が\n完了しました！"
                );
                // The overlay is hidden in the same frame the result dialog opens, so the dialog
                // is not drawn behind it.
                GameObject blackPanels = GameObject.Find("ConnectingAnimation");
                // y 2000 moves the overlay out of view again. The same move is done in both the
                // success and error branches.
                blackPanels.transform.localPosition = new Vector3(
                                                          blackPanels.transform.localPosition.x,
                                                          2000,
                                                          blackPanels.transform.localPosition.z
                                                      );
                blackPanels = GameObject.Find("connecting_background");
                blackPanels.transform.localPosition = new Vector3(
                                                          blackPanels.transform.localPosition.x,
                                                          2000,
                                                          blackPanels.transform.localPosition.z
                                                      );
                UI2DSprite spr = blackPanels.GetComponent<UI2DSprite>();
                spr.alpha = 1.0f;
                yield break;
            }
            else if (status._currentStatus == DataDownloader.DownloadStatus.Error)
            {
                // The error path shows only the message and hides the overlay. Unlike the success
                // path, it does not call UpdateData or reload the repository.
                SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogFlexible(
                    AlertDialogCloseCallback,
                    AlertDialog.ButtonType.OK,
                    "データの再取得に\n失敗しました。\n\n電波状況をご確認いただき\n再度、通信環境の良い場所で\nお試し下さい",
                    600,
                    string.Empty
                );
                GameObject blackPanels = GameObject.Find("ConnectingAnimation");
                blackPanels.transform.localPosition = new Vector3(
                                                          blackPanels.transform.localPosition.x,
                                                          2000,
                                                          blackPanels.transform.localPosition.z
                                                      );
                blackPanels = GameObject.Find("connecting_background");
                blackPanels.transform.localPosition = new Vector3(
                                                          blackPanels.transform.localPosition.x,
                                                          2000,
                                                          blackPanels.transform.localPosition.z
                                                      );
                UI2DSprite spr = blackPanels.GetComponent<UI2DSprite>();
                spr.alpha = 1.0f;
                yield break;
            }
            // Yields one frame between polls, so the loop checks the status once per frame.
            yield return null;
        }
    }

    public void OnTapRepossessionButton()
    {
        if (_closeButtonTapped == true)
        {
            return;
        }
        // The answer comes back through AlertDialogCloseCallback. Index 0 there does nothing, and
        // any other index starts the download once the dialog reaches IN_CLOSING.
        SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(
            AlertDialogCloseCallback,
            AlertDialog.ButtonType.YES_NO,
            "データの再取得を行いますか？"
        );
    }

    public void bonusclose()
    {
        // Same hide as the end of DataRepossession: both overlays go to y 2000 and the background
        // alpha is reset to 1.
        GameObject blackPanels = GameObject.Find("ConnectingAnimation");
        blackPanels.transform.localPosition = new Vector3(
                                                  blackPanels.transform.localPosition.x,
                                                  2000,
                                                  blackPanels.transform.localPosition.z
                                              );
        blackPanels = GameObject.Find("connecting_background");
        blackPanels.transform.localPosition = new Vector3(
                                                  blackPanels.transform.localPosition.x,
                                                  2000,
                                                  blackPanels.transform.localPosition.z
                                              );

        UI2DSprite spr = blackPanels.GetComponent<UI2DSprite>();
        spr.alpha = 1.0f;
    }

    /// <summary>
    /// Once the close sequence reaches frame 5, the button drops 2 × 150 = 300 per frame until
    /// frame 14.
    /// </summary>
    void UpdateRepossessionAnimationForEnd()
    {
        if (_currentFrame < 5)
        {
            return;
        }

        // Two equal steps of 150 on each close frame from 5 to 14 make 300 per frame. Over those
        // ten frames that totals 3000, twice the 1500 the other rows drop.
        _RepossessionButton.transform.localPosition = new Vector3(
            _RepossessionButton.transform.localPosition.x,
            _RepossessionButton.transform.localPosition.y - 150.0f,
            _RepossessionButton.transform.localPosition.z
        );

        _RepossessionButton.transform.localPosition = new Vector3(
            _RepossessionButton.transform.localPosition.x,
            _RepossessionButton.transform.localPosition.y - 150.0f,
            _RepossessionButton.transform.localPosition.z
        );
    }

    void UpdateHalftone()
    {
        // The exact comparison works because the value is clamped to 1.0 below. Without the clamp,
        // float steps of 0.1 could overshoot and never match.
        if (_dialogBg.alpha == 1.0f)
        {
            return;
        }

        // Applied only while the alpha is below 1.0. Once the clamp sets it to exactly 1.0, the
        // early return stops further steps.
        _dialogBg.alpha += 0.1f;
        if (_dialogBg.alpha > 1.0f)
        {
            _dialogBg.alpha = 1.0f;
        }
    }

    void UpdateHalftoneForEnd()
    {
        // Fades out 0.1 per frame over frames 0 to 14, with no clamp. 15 steps take it below 0
        // from 1.0.
        _dialogBg.alpha -= 0.1f;
    }

    /// <summary>
    /// Slides in on frame 22 (-900), then eases in 20 per frame on frames 23 to 27. BGM does the
    /// same two frames earlier, on frame 20, so the rows arrive one after another.
    /// </summary>
    void UpdateAutoSaveButtonAnimation()
    {
        // Frame 22 takes the -900 branch. Frames 23 to 27 take -20 each. From frame 28 on, both
        // branches skip.
        if (_currentFrame < 23)
        {
            if (_currentFrame < 22)
            {
                return;
            }

            _autoSaveButton.transform.localPosition = new Vector3(
                        _autoSaveButton.transform.localPosition.x - 900,
                        _autoSaveButton.transform.localPosition.y,
                        _autoSaveButton.transform.localPosition.z
                    );
            _autoSaveButtonOn.transform.localPosition = new Vector3(
                        _autoSaveButtonOn.transform.localPosition.x - 900,
                        _autoSaveButtonOn.transform.localPosition.y,
                        _autoSaveButtonOn.transform.localPosition.z
                    );
            _autoSaveButtonOff.transform.localPosition = new Vector3(
                        _autoSaveButtonOff.transform.localPosition.x - 900,
                        _autoSaveButtonOff.transform.localPosition.y,
                        _autoSaveButtonOff.transform.localPosition.z
                    );
        }
        else
        {
            if (_currentFrame < 28)
            {
                _autoSaveButton.transform.localPosition = new Vector3(
                        _autoSaveButton.transform.localPosition.x - 20,
                        _autoSaveButton.transform.localPosition.y,
                        _autoSaveButton.transform.localPosition.z
                    );
                _autoSaveButtonOn.transform.localPosition = new Vector3(
                        _autoSaveButtonOn.transform.localPosition.x - 20,
                        _autoSaveButtonOn.transform.localPosition.y,
                        _autoSaveButtonOn.transform.localPosition.z
                    );
                _autoSaveButtonOff.transform.localPosition = new Vector3(
                        _autoSaveButtonOff.transform.localPosition.x - 20,
                        _autoSaveButtonOff.transform.localPosition.y,
                        _autoSaveButtonOff.transform.localPosition.z
                    );

                return;
            }
        }
    }

    /// <summary>
    /// Same schedule as the SE and auto-save rows, applied to the single re-download button.
    /// </summary>
    void UpdateAutoRepossessionButtonAnimation()
    {
        if (_currentFrame < 23)
        {
            if (_currentFrame < 22)
            {
                return;
            }

            _RepossessionButton.transform.localPosition = new Vector3(
                _RepossessionButton.transform.localPosition.x - 900,
                _RepossessionButton.transform.localPosition.y,
                _RepossessionButton.transform.localPosition.z
            );
        }
        else
        {
            if (_currentFrame < 28)
            {
                _RepossessionButton.transform.localPosition = new Vector3(
                    _RepossessionButton.transform.localPosition.x - 20,
                    _RepossessionButton.transform.localPosition.y,
                    _RepossessionButton.transform.localPosition.z
                );

                return;
            }
        }
    }


    /// <summary>
    /// Same timing as auto-save: the jump on frame 22, then steps of 20 on frames 23 to 27.
    /// </summary>
    void UpdateSEButtonAnimation()
    {
        if (_currentFrame < 23)
        {
            if (_currentFrame < 22)
            {
                return;
            }

            _seButton.transform.localPosition = new Vector3(
                                                    _seButton.transform.localPosition.x - 900,
                                                    _seButton.transform.localPosition.y,
                                                    _seButton.transform.localPosition.z
                                                );
            _seButtonOn.transform.localPosition = new Vector3(
                                                      _seButtonOn.transform.localPosition.x - 900,
                                                      _seButtonOn.transform.localPosition.y,
                                                      _seButtonOn.transform.localPosition.z
                                                  );
            _seButtonOff.transform.localPosition = new Vector3(
                                                       _seButtonOff.transform.localPosition.x - 900,
                                                       _seButtonOff.transform.localPosition.y,
                                                       _seButtonOff.transform.localPosition.z
                                                   );
        }
        else
        {
            if (_currentFrame < 28)
            {
                _seButton.transform.localPosition = new Vector3(
                                                        _seButton.transform.localPosition.x - 20,
                                                        _seButton.transform.localPosition.y,
                                                        _seButton.transform.localPosition.z
                                                    );
                _seButtonOn.transform.localPosition = new Vector3(
                                                          _seButtonOn.transform.localPosition.x - 20,
                                                          _seButtonOn.transform.localPosition.y,
                                                          _seButtonOn.transform.localPosition.z
                                                      );
                _seButtonOff.transform.localPosition = new Vector3(
                                                           _seButtonOff.transform.localPosition.x - 20,
                                                           _seButtonOff.transform.localPosition.y,
                                                           _seButtonOff.transform.localPosition.z
                                                       );

                return;
            }
        }
    }

    /// <summary>
    /// BGM row: a 900 jump on frame 20, then steps of 20 on frames 21 to 25. Together these undo
    /// the +1000 offset from Start.
    /// </summary>
    void UpdateBGMButtonAnimation()
    {
        // Starts two frames before the SE row: the jump on frame 20 and steps on frames 21 to 25.
        // Frames before 20 and from 26 on do nothing.
        if (_currentFrame < 21)
        {
            if (_currentFrame < 20)
            {
                return;
            }

            _bgmButton.transform.localPosition = new Vector3(
                                                     _bgmButton.transform.localPosition.x - 900,
                                                     _bgmButton.transform.localPosition.y,
                                                     _bgmButton.transform.localPosition.z
                                                 );
            _bgmButtonOn.transform.localPosition = new Vector3(
                                                       _bgmButtonOn.transform.localPosition.x - 900,
                                                       _bgmButtonOn.transform.localPosition.y,
                                                       _bgmButtonOn.transform.localPosition.z
                                                   );
            _bgmButtonOff.transform.localPosition = new Vector3(
                                                        _bgmButtonOff.transform.localPosition.x - 900,
                                                        _bgmButtonOff.transform.localPosition.y,
                                                        _bgmButtonOff.transform.localPosition.z
                                                    );
        }
        else
        {
            if (_currentFrame < 26)
            {
                _bgmButton.transform.localPosition = new Vector3(
                                                         _bgmButton.transform.localPosition.x - 20,
                                                         _bgmButton.transform.localPosition.y,
                                                         _bgmButton.transform.localPosition.z
                                                     );
                _bgmButtonOn.transform.localPosition = new Vector3(
                                                           _bgmButtonOn.transform.localPosition.x - 20,
                                                           _bgmButtonOn.transform.localPosition.y,
                                                           _bgmButtonOn.transform.localPosition.z
                                                       );
                _bgmButtonOff.transform.localPosition = new Vector3(
                                                            _bgmButtonOff.transform.localPosition.x - 20,
                                                            _bgmButtonOff.transform.localPosition.y,
                                                            _bgmButtonOff.transform.localPosition.z
                                                        );

                return;
            }
        }
    }

    /// <summary>
    /// Chained through onFinished. Each step plays for 0.12 s and re-registers this method: stretch
    /// to 1.05 at y 81.65, squash to 0.96 at y 60.68, then rest at scale 1, y 70. The count then
    /// reaches 3 and the chain ends.
    /// </summary>
    public void onFinishLanding()
    {
        // The count changes only at the end of the method, so at most one of these three blocks
        // runs per call. When the count is 3 or more, none runs and the chain stops.
        if (_randingCount == 0)
        {
            // Begin restarts the scale tween on the panel from its current scale. Only the scale
            // tween's onFinished drives the chain.
            var s = TweenScale.Begin(_optionSprite, 0.12f, new Vector3(1, 1.05f, 1));
            s.style = UITweener.Style.Once;
            // Set, unlike Add, replaces the delegates already in the list, so each step leaves
            // exactly one onFinished handler.
            EventDelegate.Set(s.onFinished, onFinishLanding);

            // The position tween's onFinished is not hooked. It lasts 0.12 s, like the scale
            // tween, so both end together. The target x and z are 0, so the panel is pulled to x 0
            // whatever x it had.
            var ss = TweenPosition.Begin(_optionSprite, 0.12f, new Vector3(0, 11.650001f + 70.0f, 0));
        }

        if (_randingCount == 1)
        {
            var s = TweenScale.Begin(_optionSprite, 0.12f, new Vector3(1, 0.96f, 1));
            s.style = UITweener.Style.Once;
            EventDelegate.Set(s.onFinished, onFinishLanding);

            var ss = TweenPosition.Begin(_optionSprite, 0.12f, new Vector3(0, (-9.32f) + 70.0f, 0));
        }

        if (_randingCount == 2)
        {
            var s = TweenScale.Begin(_optionSprite, 0.12f, new Vector3(1, 1, 1));
            s.style = UITweener.Style.Once;
            EventDelegate.Set(s.onFinished, onFinishLanding);

            var ss = TweenPosition.Begin(_optionSprite, 0.12f, new Vector3(0, 70, 0));
        }
        // Example: OptionLanding sets 0. Three finished tweens run blocks 0, 1 and 2 and leave the
        // count at 3. The fourth callback runs no block and only raises it to 4.
        _randingCount += 1;
    }

    /// <summary>
    /// The first squash of the bounce, started on frame 15 of the open sequence after the panel has
    /// dropped to about y 70.
    /// </summary>
    public void OptionLanding()
    {
        // Resetting the count lets the bounce chain run again from its first step on a later call.
        _randingCount = 0;
        var s = TweenScale.Begin(_optionSprite, 0.12f, new Vector3(1f, 0.96f, 1f));
        // Only this first step sets from explicitly, so the squash always starts from scale 1.
        // Later steps start from wherever the previous step ended.
        s.from = new Vector3(1, 1, 1);
        s.style = UITweener.Style.Once;
        EventDelegate.Set(s.onFinished, onFinishLanding);

        // -9.32 + 70 = 60.68. That is the same squashed height that chain step 1 returns to.
        var ss = TweenPosition.Begin(_optionSprite, 0.12f, new Vector3(0f, (-9.32f) + 70.0f, 0));
    }

    void UpdateOptionAnimation()
    {
        // Only frames 0 to 15 animate the panel. Frames 0 to 7 keep it parked at y 1120 while the
        // halftone fades in.
        if (_currentFrame > 15)
        {
            return;
        }

        // Frame 15 comes after the seventh drop on frame 14 has put the panel near y 70. The frame
        // counter passes 15 only once, so the landing starts once per open.
        if (_currentFrame == 15)
        {
            OptionLanding();
        }
        else if (_currentFrame >= 8)
        {
            // Each call on frames 8 to 14 moves the panel 150 down, starting from the y value
            // Start set.
            _optionAnimation.transform.localPosition = new Vector3(
                _optionAnimation.transform.localPosition.x,
                _optionAnimation.transform.localPosition.y - 150.0f,
                _optionAnimation.transform.localPosition.z
            );
        }
    }

    /// <summary>
    /// From frame 5 to 14 every row drops 150 per frame, 10 × 150 = 1500, well below the screen.
    /// </summary>
    void UpdateOptionAnimationForEnd()
    {
        if (_currentFrame < 5)
        {
            return;
        }

        // The panel and the nine option objects drop on every close frame from 5 to 14. The
        // re-download button drops in UpdateRepossessionAnimationForEnd, and the close button is
        // moved only on frames 0 to 4.
        _optionAnimation.transform.localPosition = new Vector3(
            _optionAnimation.transform.localPosition.x,
            _optionAnimation.transform.localPosition.y - 150.0f,
            _optionAnimation.transform.localPosition.z
        );

        _bgmButton.transform.localPosition = new Vector3(
            _bgmButton.transform.localPosition.x,
            _bgmButton.transform.localPosition.y - 150.0f,
            _bgmButton.transform.localPosition.z
        );

        _bgmButtonOn.transform.localPosition = new Vector3(
            _bgmButtonOn.transform.localPosition.x,
            _bgmButtonOn.transform.localPosition.y - 150.0f,
            _bgmButtonOn.transform.localPosition.z
        );

        _bgmButtonOff.transform.localPosition = new Vector3(
            _bgmButtonOff.transform.localPosition.x,
            _bgmButtonOff.transform.localPosition.y - 150.0f,
            _bgmButtonOff.transform.localPosition.z
        );

        _seButton.transform.localPosition = new Vector3(
            _seButton.transform.localPosition.x,
            _seButton.transform.localPosition.y - 150.0f,
            _seButton.transform.localPosition.z
        );

        _seButtonOn.transform.localPosition = new Vector3(
            _seButtonOn.transform.localPosition.x,
            _seButtonOn.transform.localPosition.y - 150.0f,
            _seButtonOn.transform.localPosition.z
        );

        _seButtonOff.transform.localPosition = new Vector3(
            _seButtonOff.transform.localPosition.x,
            _seButtonOff.transform.localPosition.y - 150.0f,
            _seButtonOff.transform.localPosition.z
        );

        _autoSaveButton.transform.localPosition = new Vector3(
            _autoSaveButton.transform.localPosition.x,
            _autoSaveButton.transform.localPosition.y - 150.0f,
            _autoSaveButton.transform.localPosition.z
        );

        _autoSaveButtonOn.transform.localPosition = new Vector3(
            _autoSaveButtonOn.transform.localPosition.x,
            _autoSaveButtonOn.transform.localPosition.y - 150.0f,
            _autoSaveButtonOn.transform.localPosition.z
        );

        _autoSaveButtonOff.transform.localPosition = new Vector3(
            _autoSaveButtonOff.transform.localPosition.x,
            _autoSaveButtonOff.transform.localPosition.y - 150.0f,
            _autoSaveButtonOff.transform.localPosition.z
        );
    }

    void UpdateCloseButton()
    {
        // Frames 20 to 24 each drop it 100, ending at its layout height. Every other frame does
        // nothing.
        if (_currentFrame < 25)
        {
            if (_currentFrame >= 20)
            {
                _closeButton.transform.localPosition = new Vector3(
                    _closeButton.transform.localPosition.x,
                    _closeButton.transform.localPosition.y - 100.0f,
                    _closeButton.transform.localPosition.z
                );

                return;
            }
        }
    }

    /// <summary>
    /// During frames 0 to 4 the close button rises 100 per frame, undoing the 500 drop from the
    /// open sequence.
    /// </summary>
    void UpdateCloseButtonForEnd()
    {
        // Frames 0 to 4 of the close sequence. Later frames leave the close button where it is.
        if (_currentFrame < 5)
        {
            _closeButton.transform.localPosition = new Vector3(
                _closeButton.transform.localPosition.x,
                _closeButton.transform.localPosition.y + 100.0f,
                _closeButton.transform.localPosition.z
            );
        }
    }

    /// <summary>
    /// Two frame-counted sequences. Opening runs while _closeButtonTapped is false. After a close
    /// tap the counter restarts, and on frame 15 the owner is told to destroy the prefab. After
    /// that Update does nothing.
    /// </summary>
    void Update()
    {
        if (_closeButtonTapped == true)
        {
            // After the notify frame the counter is 16, so every later Update returns here and the
            // panel stays where the close sequence left it.
            if (_currentFrame > 15)
            {
                return;
            }

            // The notify frame does no movement of its own. All exit movement happens on frames 0
            // to 14.
            if (_currentFrame == 15)
            {
                // _callbackObject must have been set by OptionDialog.OpenDialog before closing, or
                // this call throws.
                _callbackObject.OnNotifyCloseEffectIsFin();
            }
            else
            {
                UpdateHalftoneForEnd();
                UpdateCloseButtonForEnd();
                UpdateOptionAnimationForEnd();
                UpdateRepossessionAnimationForEnd();
            }
            // The counter goes up after the notify too. That moves it past 15, so
            // OnNotifyCloseEffectIsFin runs only once.
            _currentFrame++;
            return;
        }

        // Each helper checks _currentFrame itself. They run in this order every frame, and the
        // counter goes up only after all of them have seen the same value.
        UpdateHalftone();
        UpdateOptionAnimation();
        UpdateBGMButtonAnimation();
        UpdateSEButtonAnimation();
        UpdateAutoSaveButtonAnimation();
        UpdateAutoRepossessionButtonAnimation();
        UpdateCloseButton();
        _currentFrame++;
    }
}

/*
 * Plays a connecting animation on this object's movie clip: Display jumps to "ConnectStart" and
 * starts a coroutine that finds the child clip named connectMC and starts it once the parent
 * reaches "ConnectAnime". ConnectEnd jumps to "ConnectClear".
 */
using UnityEngine;
using System.Collections;
using Framework.Base;

public class Connecting : MonoBehaviourBase
{
    private MovieClipBehaviour myMovieClipBehaviour;

    private pumpkin.display.MovieClip connectMC;

    public override void Start()
    {
        myMovieClipBehaviour = GetComponent<MovieClipBehaviour>();
    }

    /// <summary> 表示させる </summary>
    public void Display()
    {
        myMovieClipBehaviour = GetComponent<MovieClipBehaviour>();
        myMovieClipBehaviour.movieClip.gotoAndPlay("ConnectStart");

        StartCoroutine(StartYuruMC());
    }

    public IEnumerator StartYuruMC()
    {
        // Polls once per frame until the child clip can be found; connectMC stays cached, so later
        // Display calls skip this loop.
        while (connectMC == null)
        {
            connectMC = myMovieClipBehaviour.movieClip.getChildByName("connectMC") as pumpkin.display.MovieClip;
            yield return null;
        }

        while (true)
        {
            if (myMovieClipBehaviour.movieClip.currentLabel == "ConnectAnime")
            {
                connectMC.gotoAndPlay("Start");
                break;
            }

            yield return null; // 1フレーム送る
        }
    }

    /// <summary> 閉じる </summary>
    public void ConnectEnd()
    {
        GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("ConnectClear");
    }

}

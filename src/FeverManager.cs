/*
 * Drives the fever visuals through four serialized scene objects. FeverStart activates this
 * manager's own object, calls Display on the laser and center light, and shows both back lights
 * spinning at speeds 1 and 2. FeverEnd calls Out on the laser and light, starts a wait on the
 * laser's Out_end, and stops and hides both back lights. Each call fetches components with
 * GetComponent, so each object must carry the matching component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;

public class FeverManager : SingletonMonoBehaviour<FeverManager>
{
    [SerializeField]
    private GameObject FeverLaser; // レーザーの画像が入ったオブジェクト
    [SerializeField]
    private GameObject FeverLight; // 真ん中の画像
    [SerializeField]
    private GameObject FeverBackLight_1; // 塗りつぶしの後ろ画像_1
    [SerializeField]
    private GameObject FeverBackLight_2; // 塗りつぶしの後ろ画像_2

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    // Public
    
    public void FeverStart() // Feverが始まるときに呼び出す関数
    {
        base.gameObject.SetActive(true);
        FeverLaser.GetComponent<UniFeverLaser>().Display();
        FeverLight.GetComponent<UniFeverLight>().Display();
        FeverBackLight_1.gameObject.SetActive(true);
        FeverBackLight_1.GetComponent<RotateBackLight>().setspeed(1);
        FeverBackLight_2.gameObject.SetActive(true);
        FeverBackLight_2.GetComponent<RotateBackLight>().setspeed(2);
    }

    public void FeverEnd() // Feverが終わるときに呼び出す関数
    {
        FeverLaser.GetComponent<UniFeverLaser>().Out();
        // StartCoroutine runs End_Wait only up to its first yield before returning, so the lines
        // below run in this same frame, not after the laser finishes.
        StartCoroutine(End_Wait());
        FeverLight.GetComponent<UniFeverLight>().Out();

        FeverBackLight_1.GetComponent<RotateBackLight>().setspeed(0);
        FeverBackLight_1.gameObject.SetActive(false);

        FeverBackLight_2.GetComponent<RotateBackLight>().setspeed(0);
        FeverBackLight_2.gameObject.SetActive(false);
    }

    // Private
    private IEnumerator End_Wait() // レーザーの画像が消えるまで待つコルーチン
    {
        // Polls the laser once per frame until Out_end reports true, then waits one more frame.
        while (!FeverLaser.GetComponent<UniFeverLaser>().Out_end())
        {
            yield return null;
        }
        yield return null;
    }
}

/*
 * Loads a numbered animator controller from Resources in the background, attaches it to the
 * Animator once the request finishes during Update, and unloads it when a new one is requested or
 * the object is destroyed. It also tracks the current motion and, for enemies in the "Pazzle_Boss"
 * scene, starts a motion coroutine on the given object.
 */
using UnityEngine;
using YurushitoData;

public class ShitoObject : MonoBehaviour
{
	// アニメーター
	Animator animator;
	protected YurushitoBaseData Shito { get; private set; }
	public bool IsControllerLoaded { get { return animator != null && animator.runtimeAnimatorController != null; } }
	ResourceRequest request;

	#region MonoBehaviour methods

	void Update ()
	{
		UpdateResourceRequest();
	}

	void OnDestroy ()
	{
		DestroyController();
	}
	
	#endregion

	#region Controller

	// 足りないぬーの差し替え用
	void SetAnimator (int yurushitoID)
	{
		// 前に読み込んでた奴はいらないので
		DestroyController();

		// 依存できないので読めない(´・ω・`)
		animator = GetComponent<Animator>();
		
		// The d2 format pads the ID to two digits, so ID 3 requests "Yurushito03_Animator".
		string path = string.Format("Yurushito{0:d2}_Animator", yurushitoID);
		request = Resources.LoadAsync<RuntimeAnimatorController>(path);
	}
	
	// コントローラーをロードしたら設定する
	void UpdateResourceRequest ()
	{
		if (request != null && request.isDone)
		{
			animator.runtimeAnimatorController = (RuntimeAnimatorController) request.asset;
			
			// Clearing the request stops the finished asset from being reassigned on every later
			// frame.
			request = null;
		}
	}
	
	// Animatorの内容をクリアする
	void DestroyController ()
	{
		if (animator != null && animator.runtimeAnimatorController != null)
			Resources.UnloadAsset(animator.runtimeAnimatorController);
	}

	#endregion

	#region Public methods

	public GameObject Initialize (YurushitoBaseData shito)
	{
		GameObject ret = null;

		Shito = shito;
		return ret;
	}

	YurushitoMotion nowMotion;
	public void SetMotion (YurushitoMotion motion, UniYurushitoDynamic shito, bool player = true)
	{
		// 今再生してるのとおんなじやつはやらない
		if (nowMotion == motion)
			return;
		// Attack motions are stored as Battle_Wait, so a repeated attack still passes the equality
		// check above, while the coroutine below receives the original motion.
		if (motion == YurushitoMotion.Battle_Attack ||
			motion == YurushitoMotion.Battle_UnderAttack)
		{
			nowMotion = YurushitoMotion.Battle_Wait;
		}
		else
		{
			nowMotion = motion;
		}
		//animationをanimatorに入れ替え　発生時だけ再生すればいい
		if (player)
		{
		}
		else
		{
			if(Application.loadedLevelName == "Pazzle_Boss")
				StartCoroutine (shito.SetYurushitoEnemy (motion));
		}
	}
	#endregion
}

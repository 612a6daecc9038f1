/*
 * Builds a ring of eight item buttons under the "Origin" child, lets the player flick the ring one
 * slot at a time and opens the item dialog when an item is tapped. Start instantiates the items,
 * places them on a circle and wires each one's click, press and release to ItemClick, DragBegan
 * and DragEnded. DragBegan stores the touch point, and DragEnded compares it with the release
 * point to call LeftFlick or RightFlick. Each flick moves the shared indices through IndexChange,
 * swaps the item in one slot for a fresh prefab and runs the ItemRot coroutine, which turns Origin
 * 45 degrees and hands the large scale to the new selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// アイテムのリストのクラス

	public class ItemList : SingletonMonoBehaviour<ItemList>
	{
		// 装備できるアイテムの数
		public const int HaveItemNum = 3;

		// アニメーションのパラメータ
		private const string AnimatorChangeTriggerKey = "IsChange";

		// ハッシュ化したキー（Animatorは内部で文字列をハッシュ化して取り扱っている）
		private static readonly int EndHash = Animator.StringToHash("Base Layer.End");

		/** ManagerScripts */

		// パズルを管理するマネージャ
		[SerializeField]
		[Header("Managers")]
		private PazzleManager pazzleManager;

		// カウンターを管理するマネージャ
		[SerializeField]
		private CounterManager counterManager;

		//バトルシーンを管理するマネージャ
		[SerializeField]
		private BattleManager battleManager;

		// アイテムのプレファブ
		[SerializeField]
		[Header("Others")]
		private GameObject[] itemPrefab;

		/// <summary>
		/// Instantiated and activated by ItemClick each time a tap on an item gets past its checks.
		/// </summary>
		[SerializeField]
		private GameObject itemDialogPrefab;

		// アイテムの配列を回転させる中心オブジェクト
		[SerializeField]
		private GameObject origin;

		// アイテムの配列
		private GameObject[] itemObj;

		// 生成するアイテムの数
		private int createNum = 8;

		// タップしたときの位置
		private Vector2 startPos;

		private bool isClick;

		// 現在のアイテムのインデックス
		private int itemIndex;

		// 表示するアイテムのインデックス
		private int nextItemIndex = 2;

		// 選択したアイテムのインデックス
		private int selectIndex;

		// 全体の回転量
		private float totalRot;
		/// <summary>
		/// Slot just behind the selection. It starts at 0 while selectIndex is 1 and nextItemIndex
		/// is 2, and RightFlick refills this slot after IndexChange has moved it.
		/// </summary>
		private int prevItemIndex;

		/// <summary>
		/// Hint objects shown on the ring during tutorial stage 6; it stays null in every other
		/// stage, which hintdestroy checks for.
		/// </summary>
		private List<GameObject> hintlist;
		// Use this for initialization
		public override void Start()
		{

			if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6)
			{
				hintlist = new List<GameObject>();
			}

			// アイテムの配列の初期化
			itemObj = new GameObject[createNum];
			int k = 0;

			// アイテムの生成
			for (int i = 0; i < createNum; i++)
			{
				// １つアイテムずつ回転半径上の位置を求める
				float angle = (i * Mathf.PI * 2 / createNum) - 1.55f;

				// 生成するアイテムの位置を求める
				Vector3 pos = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 0.23f + origin.transform.localPosition / 513;

				// アイテムを生成
				if (pazzleManager.GetStageType() == true)
				{
					// Every third slot (i = 0, 3, 6) takes prefab 0 or prefab 1 depending on the
					// stage type, and the others take prefab 2 when i % 3 is 1 and prefab 3 when
					// it is 2, so itemPrefab needs at least four entries. UsingItem and both flick
					// methods follow the same mod-3 pattern.
					if (i % 3 == 0)
					{
						itemObj[i] = Instantiate(itemPrefab[0]) as GameObject;
					}
					else
					{
						itemObj[i] = Instantiate(itemPrefab[(i % 3) + 1]) as GameObject;
					}
				}
				else
				{
					if (i % 3 == 0)
					{
						itemObj[i] = Instantiate(itemPrefab[1]) as GameObject;

					}
					else
					{

						itemObj[i] = Instantiate(itemPrefab[(i % 3) + 1]) as GameObject;
						// Only in tutorial stage 6 on this stage type, the slots holding prefab 2
						// (i = 1, 4, 7) get a hint sprite, and slot 1 also gets an arrow turned 90
						// degrees beside it; all of them go into hintlist so hintdestroy can
						// remove them.
						if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6)
						{
							if ((i % 3) + 1 == 2)
							{
								//調子悪いよ矢印
								GameObject hint = NGUITools.AddChild(itemObj[i], FontManager.Instance.hintsprite);
								hint.transform.localScale = new Vector3(0.016f, 0.016f, 1.0f);
								hint.transform.localPosition = new Vector3(0f, 0f, -2f);
								if (i == 1)
								{
									GameObject vector = NGUITools.AddChild(hint, FontManager.Instance.Itemvector);
									vector.transform.localPosition = new Vector3(130f, 0f, -2f);
									vector.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
									hintlist.Add(vector);
								}

								hintlist.Add(hint);
							}
						}
					}
				}

				// Parenting to the Origin child lets ItemRot turn the whole ring by rotating
				// Origin alone; the world position computed above is applied after parenting.
				itemObj[i].transform.parent = gameObject.transform.FindChild("Origin");
				itemObj[i].transform.position = pos;
				itemObj[i].transform.localEulerAngles = new Vector3(0, 0, 0);
                // k is never changed, so every item is named "0"; the flick methods copy the name
                // onto each replacement.
                itemObj[i].name = k.ToString();

				// Slot 1 starts as the selection at the large 88 scale, which is why selectIndex
				// and itemIndex begin at 1; every other item uses 60, the same two sizes ItemRot
				// and UseEndItem work with.
				if (i != 1)
				{
					itemObj[i].transform.localScale = new Vector3(60, 60, 1);
				}
				else
				{
					// インデックスが１の画像は大きく表示させておく
					itemObj[i].transform.localScale = new Vector3(88, 88, 1);
					selectIndex = 1;
					itemIndex = 1;
				}

				// ボタンにアイテムの使用，フリックの動作を追加
				UIEventTrigger listener;
				listener = itemObj[i].AddComponent<UIEventTrigger>();
				// EventDelegate binds by method name, so renaming ItemClick, DragBegan or
				// DragEnded breaks these links; the item itself is passed as the single parameter
				// so the handler knows which item was touched.
				EventDelegate ed = new EventDelegate(this, "ItemClick");
				ed.parameters[0].obj = itemObj[i];
				listener.onClick.Add(ed);

				EventDelegate ed2 = new EventDelegate(this, "DragBegan");
				ed2.parameters[0].obj = itemObj[i];
				listener.onPress.Add(ed2);

				EventDelegate ed3 = new EventDelegate(this, "DragEnded");
				ed3.parameters[0].obj = itemObj[i];
				listener.onRelease.Add(ed3);
			}


			// Pins the ring to the top-left of the UI root, 60 units in from each edge; with a
			// manualWidth of 1280 and an activeHeight of 720 the position is (-580, 300).
			UIRoot ui = gameObject.GetComponentInParent<UIRoot>();
			gameObject.transform.localPosition = new Vector3(-(ui.manualWidth / 2 - 60), (ui.activeHeight / 2 - 60), 0f);
		}

		/// <summary>
		/// Destroys every hint object made in Start and empties the list, so later calls do
		/// nothing; when the list is null the call does nothing either.
		/// </summary>
		public void hintdestroy()
		{
            if (hintlist != null)
			{
				foreach (GameObject G in hintlist)
				{
					Destroy(G);
				}
				hintlist.Clear();
			}
		}
		// Update is called once per frame
		public override void Update()
		{

		}

		// アイテムの回転
		private void LookAt2D(Vector3 target)
		{
			// ターゲットからヒーローの位置を引いて単位化
			Vector3 vec = new Vector3(target.x - origin.transform.position.x,
											 target.y - origin.transform.position.y, 0);

			// ベクトルの向いている方向を求める
			float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;

			// 角度に応じてクォータニオンを作る
			Quaternion q;
			// Turns Origin so its local up axis points at the target: Atan2 gives the angle from
			// the x axis, and subtracting 90 degrees measures it from the y axis instead.
			q = new Quaternion();
			q.eulerAngles = new Vector3(0f, 0f, angle - 90);

			// 傾いた分だけヒーローを回転させる
			origin.transform.localRotation = q;
		}



		//使われたアイテムを確認して～のやつ
		public void UsingItem(int useitemnum)
		{
			// In the slot layout built by Start, slot i holds item type i % 3 + 1, so useitemnum 2
			// enables the tween on slots 1, 4 and 7; each matching item must carry a TweenScale.
			// UseEndItem later stops the tween and restores the sizes.
			for (int i = 0; i < createNum; i++)
			{
				if (i % 3 + 1 == useitemnum)
				{
					itemObj[i].GetComponent<TweenScale>().enabled = true;
				}
			}
		}

		public void ItemClick(GameObject obj)
		{

			// While a chain or an impact is in progress, an ejection is reported or the puzzle is
			// not playing, taps are ignored, except in tutorial stage 6, where the tap goes on.
			if (pazzleManager.nowchainprop == true || pazzleManager.IsPlaying == false || battleManager.CheckEjection() == true || pazzleManager.impactflag == true)
			{
				if (TutorialController.nowStage != TutorialController.TutorialStage.STAGE6)
					return;
			}

			//ムービーじゃない　かつ　タッチ＝Stage6 ならば消える　タッチしたか？
			if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6 && TutorialController.Tutorial6EndFlag == 0)
			{
				// In stage 6, before the tutorial's end flag is set, the tap advances the puzzle
				// manager's main event.
				pazzleManager.ChangeMainEvent();
			}

			if (pazzleManager.IsGameEnabled == false)
				return;

			// チュートリアル用メッセージが出ているときは選択できない
			if (GameObject.FindGameObjectWithTag("AlertDialogTutorial") != null)
			{
				// Outside stage 6 an open tutorial dialog blocks the tap; in stage 6 the next
				// check closes the dialog instead.
				if (TutorialController.nowStage != TutorialController.TutorialStage.STAGE6)
					return;
			}

			//メッセージが出ている場合クリアし次の工程に進む
			if (GameObject.FindGameObjectWithTag("AlertDialogTutorial") != null)
			{
				GameObject.FindGameObjectWithTag("AlertDialogTutorial").SetActive(false);
			}

			//通常時のアイテムヒント表示画像破棄
			hintdestroy();

			// アイテムアニメーション
			obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Click");

			// クリック後アイテムを押せないようにする
			BoxCollider2D[] bs = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
			// Turning off every BoxCollider2D under Origin stops further taps and drags on the
			// ring from the moment the item dialog is created.
			foreach (BoxCollider2D b in bs)
			{
				b.enabled = false;
			}

			GameObject item = Instantiate(itemDialogPrefab) as GameObject;
			item.SetActive(true);

		}

		public void DragBegan(GameObject obj)
		{
			// タップしているパネルをアニメーションさせる
			obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Over");
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);

			// タップしたときのタッチ位置を取得
			startPos = gameObject.GetComponentInParent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		}

		/// <summary>
		/// Reached from DragEnded for any flick that is not up-and-right, and ignored in tutorial
		/// stage 6 until the end flag is set. After IndexChange moves every index forward, the slot
		/// at nextItemIndex gets a new item chosen from itemIndex + 1 by the same mod-3 rule as
		/// Start; from the start state itemIndex becomes 2, (2 + 1) % 3 is 0, so slot 3 gets prefab
		/// 0 or 1.
		/// </summary>
		public void LeftFlick()
		{

			if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6 && TutorialController.Tutorial6EndFlag == 0)
				return;
			// インデックスの更新
			IndexChange(0, ref selectIndex);

			GameObject clone;

			if (pazzleManager.GetStageType() == true)
			{
				if ((itemIndex + 1) % 3 == 0)
				{
					// インデックスの更新に合わせてアイテムを生成
					clone = Instantiate(itemPrefab[0]) as GameObject;
				}
				else
				{
					clone = Instantiate(itemPrefab[((itemIndex + 1) % 3) + 1]) as GameObject;
				}
			}
			else
			{
				if ((itemIndex + 1) % 3 == 0)
				{
					// インデックスの更新に合わせてアイテムを生成
					clone = Instantiate(itemPrefab[1]) as GameObject;
				}
				else
				{
					clone = Instantiate(itemPrefab[((itemIndex + 1) % 3) + 1]) as GameObject;
				}
			}

			// アイテムを回転中心の子オブジェクトにする。
			clone.transform.parent = itemObj[nextItemIndex].transform.parent;

			// アイテムをフリックした先の位置まで持ってくる
			clone.transform.position = itemObj[nextItemIndex].transform.position;
            // The replacement takes over the old item's parent, position and name before the old
            // one is destroyed, so the ring keeps its shape; its listeners are added again because
            // the old ones belonged to the destroyed object.
            clone.name = itemObj[nextItemIndex].name;

			// 使い終わった画像を消去
			Destroy(itemObj[nextItemIndex]);

			// アイテムを更新
			itemObj[nextItemIndex] = clone;

			// ボタンにアイテムの使用，フリックの動作を追加
			UIEventTrigger listener;
			listener = clone.AddComponent<UIEventTrigger>();
			EventDelegate ed = new EventDelegate(this, "ItemClick");
			ed.parameters[0].obj = clone;
			listener.onClick.Add(ed);

			EventDelegate ed2 = new EventDelegate(this, "DragBegan");
			ed2.parameters[0].obj = clone;
			listener.onPress.Add(ed2);

			EventDelegate ed3 = new EventDelegate(this, "DragEnded");
			ed3.parameters[0].obj = clone;
			listener.onRelease.Add(ed3);

			// 表示されているアイテム配列をずらす
			StartCoroutine(ItemRot(false));
		}

		/// <summary>
		/// Mirror of LeftFlick: IndexChange moves the indices back and the slot at prevItemIndex is
		/// refilled. (itemIndex + 2) % 3 equals (itemIndex − 1) mod 3 kept non-negative, while the
		/// check uses (itemIndex - 1) % 3, which is -1 when itemIndex is 0. From the start state
		/// itemIndex becomes 0 and prevItemIndex 7, so slot 7 gets prefab (0 + 2) % 3 + 1 = 3.
		/// </summary>
		public void RightFlick()
		{



			if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6 && TutorialController.Tutorial6EndFlag == 0)
				return;
			// インデックスの更新
			IndexChange(1, ref selectIndex);

			GameObject clone;

			if (pazzleManager.GetStageType() == true)
			{
				if ((itemIndex - 1) % 3 == 0)
				{
					// インデックスの更新に合わせてアイテムを生成
					clone = Instantiate(itemPrefab[0]) as GameObject;
				}
				else
				{
					clone = Instantiate(itemPrefab[((itemIndex + 2) % 3) + 1]) as GameObject;
				}
			}
			else
			{
				if ((itemIndex - 1) % 3 == 0)
				{
					// インデックスの更新に合わせてアイテムを生成
					clone = Instantiate(itemPrefab[1]) as GameObject;
				}
				else
				{
					clone = Instantiate(itemPrefab[((itemIndex + 2) % 3) + 1]) as GameObject;
				}
			}



			// アイテムを回転中心の子オブジェクトにする。
			clone.transform.parent = itemObj[prevItemIndex].transform.parent;

			// アイテムをフリックした先の位置まで持ってくる
			clone.transform.position = itemObj[prevItemIndex].transform.position;
			clone.name = itemObj[prevItemIndex].name;

			// 使い終わった画像を消去
			Destroy(itemObj[prevItemIndex]);

			// アイテムを更新
			itemObj[prevItemIndex] = clone;

			// ボタンにアイテムの使用，フリックの動作を追加
			UIEventTrigger listener;
			listener = clone.AddComponent<UIEventTrigger>();
			EventDelegate ed = new EventDelegate(this, "ItemClick");
			ed.parameters[0].obj = clone;
			listener.onClick.Add(ed);

			EventDelegate ed2 = new EventDelegate(this, "DragBegan");
			ed2.parameters[0].obj = clone;
			listener.onPress.Add(ed2);

			EventDelegate ed3 = new EventDelegate(this, "DragEnded");
			ed3.parameters[0].obj = clone;
			listener.onRelease.Add(ed3);

			// 表示されているアイテム配列をずらす
			StartCoroutine(ItemRot(true));
		}

		public void DragEnded(GameObject obj)
		{
			// マウスから手を離した位置を取得
			Vector2 endPos = gameObject.GetComponentInParent<Camera>().ScreenToWorldPoint(Input.mousePosition);
			// Both points are in world units from the parent camera; a release counts as a flick
			// only when the pointer moved more than 0.1 on either axis.
			Vector2 flick = endPos - startPos;
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
			// アイテムの色を元に戻す
			obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");

			// ドラッグしていないならリターン
			if (Mathf.Abs(flick.x) > 0.1f || Mathf.Abs(flick.y) > 0.1f)
			{
				// Mathf.Sign returns 1 for zero, so RightFlick runs only when neither component is
				// negative: (0.2, 0.05) and (0, 0.3) go right, while (0.2, -0.05) goes left.
				if (Mathf.Sign(flick.x) == 1 && Mathf.Sign(flick.y) == 1)
				{
					RightFlick();
				}
				else
				{
					LeftFlick();
				}
			}
		}

		// アイテムの使用が終わった時のスケール調整
		public void UseEndItem()
		{
			// Stops the tween started by UsingItem on every item that has one and snaps sizes back
			// to 88 for the slot at selectIndex and 60 for the rest.
			for (int i = 0; i < createNum; i++)
			{
				// アイテムの拡大を終わらせる
				if (itemObj[i].GetComponent<TweenScale>() != null)
				{
					itemObj[i].GetComponent<TweenScale>().enabled = false;
				}

				// 左右のスケールは元に戻す
				if (i == selectIndex)
				{
					itemObj[i].transform.localScale = new Vector3(88, 88, 1);
				}
				else
				{
					itemObj[i].transform.localScale = new Vector3(60, 60, 1);
				}
			}
		}

		/// <summary>
		/// num 1 moves selectIndex (through index), nextItemIndex and prevItemIndex one slot back,
		/// and any other value moves them one forward, each wrapping within 0..createNum−1: 7
		/// forward becomes 0 and 0 back becomes 7. itemIndex wraps within 0..8, nine values, and
		/// the flick methods read it only through % 3.
		/// </summary>
		private void IndexChange(float num, ref int index)
		{
			// アイテムを左にずらすか右にずらすかで処理を分ける
			// フリックで左にずらしたとき
			if (num == 1)
			{
				// 表示箇所のインデックスのずらし
				if (index > 0)
				{
					index = index - 1;
				}
				else
				{
					index = createNum - 1;
				}

				// 生成位置のインデックスのずらし
				if (nextItemIndex > 0)
				{
					nextItemIndex--;
				}
				else
				{
					nextItemIndex = createNum - 1;
				}

				if (prevItemIndex > 0)
				{
					prevItemIndex--;
				}
				else
				{
					prevItemIndex = createNum - 1;
				}

				// 取得しているアイテムのずらし
				if (itemIndex > 0)
				{
					itemIndex--;
				}
				else
				{
					itemIndex = 8;
				}
			}
			else
			{
				// 表示箇所のインデックスのずらし
				if (index < createNum - 1)
				{
					index = index + 1;
				}
				else
				{
					index = 0;
				}

				// 生成位置のインデックスのずらし
				if (nextItemIndex < createNum - 1)
				{
					nextItemIndex++;
				}
				else
				{
					nextItemIndex = 0;
				}

				if (prevItemIndex < createNum - 1)
				{
					prevItemIndex++;
				}
				else
				{
					prevItemIndex = 0;
				}

				// 取得しているアイテムのずらし
				if (itemIndex < 8)
				{
					itemIndex++;
				}
				else
				{
					itemIndex = 0;
				}
			}
		}

		/// <summary>
		/// Turns the ring by one slot in ten steps: rotTemp grows 4.5 per step and the loop ends
		/// once it reaches 45, the 360 / 8 degrees between items. vector true spins with totalRot
		/// rising, false with it falling, and totalRot is kept across calls so each flick starts
		/// where the last one left off.
		/// </summary>
		private IEnumerator ItemRot(bool vector)
		{
			// スケール変更のスピード
			float scaleSpeed = 3.0f;

			//回転速度
			float rotSpeed = 4.5f;

			// 回転量を１つ分のアイテムだけ回転させた後に処理を止める
			float rotTemp = 0.0f;

			// アイテムのスケールをもとに戻す
			if (vector)
			{
				// selectIndex has already been moved, so this first drops the new selection to 60
				// and raises its neighbour, the old selection, to 88; the loop then grows one and
				// shrinks the other by 3 per step. After ten steps they reach 90 and 58, which the
				// clamp below brings to 88 and 60.
				itemObj[selectIndex].transform.localScale = new Vector3(60, 60, 0);
				if (selectIndex != createNum - 1)
				{
					itemObj[selectIndex + 1].transform.localScale = new Vector3(88, 88, 0);
				}
				else
				{
					itemObj[0].transform.localScale = new Vector3(88, 88, 0);
				}
			}
			else
			{
				itemObj[selectIndex].transform.localScale = new Vector3(60, 60, 0);
				if (selectIndex != 0)
				{
					itemObj[selectIndex - 1].transform.localScale = new Vector3(88, 88, 0);
				}
				else
				{
					itemObj[createNum - 1].transform.localScale = new Vector3(88, 88, 0);
				}
			}

			while (true)
			{
				// 左にフリックしたら右回りに配置を変える
				if (vector)
				{
					totalRot += rotSpeed;
					rotTemp += rotSpeed;

					// アイテムの配列を回転させる
					origin.transform.localRotation = Quaternion.Euler(0, 0, origin.transform.localRotation.z + totalRot);
					// 右左フリックで拡大するアイテムのサイズ
					itemObj[selectIndex].transform.localScale += new Vector3(scaleSpeed, scaleSpeed, 0);

					// 右左フリックで縮小するアイテムのサイズ
					if (selectIndex != createNum - 1)
					{
						itemObj[selectIndex + 1].transform.localScale -= new Vector3(scaleSpeed, scaleSpeed, 0);
					}
					else
					{
						itemObj[0].transform.localScale -= new Vector3(scaleSpeed, scaleSpeed, 0);
					}

					// 45度未満なら次のフレームまで待つ
					if (rotTemp < 45)
					{
						// Waits one frame between steps; the step that reaches 45 does not wait,
						// so its clamp and the break run in the same frame.
						yield return 0;
					}

					// The clean-up loop below runs after every step, including the last one.
				}
				else
				{
					totalRot -= rotSpeed;
					rotTemp += rotSpeed;

					// アイテムの配列を反時計周りに回転させる
					origin.transform.localRotation = Quaternion.Euler(0, 0, origin.transform.localRotation.z + totalRot);
					// 右左フリックで拡大するアイテムのサイズ
					itemObj[selectIndex].transform.localScale += new Vector3(scaleSpeed, scaleSpeed, 0);

					// 右左フリックで縮小するアイテムのサイズ
					if (selectIndex != 0)
					{
						itemObj[selectIndex - 1].transform.localScale -= new Vector3(scaleSpeed, scaleSpeed, 0);
					}
					else
					{
						itemObj[createNum - 1].transform.localScale -= new Vector3(scaleSpeed, scaleSpeed, 0);
					}

					// 45度未満なら次のフレームまで待つ
					if (rotTemp < 45)
					{
						yield return 0;
					}
				}

				// もとに戻したアイテムのスケールをもとに戻す
				for (int i = 0; i < createNum; i++)
				{
					// アイテムが回転で傾かないようにする
					itemObj[i].transform.rotation = Quaternion.Euler(0, 0, 0);

					// 小さくなりすぎた選択されたアイテムを戻す
					if (itemObj[i].transform.localScale.x < 60 || itemObj[i].transform.localScale.y < 60)
					{
						// Each step also resets every item's world rotation so the items stay
						// upright while Origin turns. Clamping into the 60..88 range also sizes a
						// fresh replacement, whose scale the flick methods never set, once that
						// scale falls outside the range.
						itemObj[i].transform.localScale = new Vector3(60, 60, 1);
					}

					// 大きくなりすぎた選択されたアイテムを戻す
					if (itemObj[i].transform.localScale.x > 88 || itemObj[i].transform.localScale.y > 88)
					{
						itemObj[i].transform.localScale = new Vector3(88, 88, 1);
					}
				}

				// 45度以上回転したら
				if (rotTemp >= 45)
				{
					break;
				}
			}
		}
	}

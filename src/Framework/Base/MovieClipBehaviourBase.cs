/*
 * Lets a MonoBehaviour drive a Flash-style movie clip, either its own clip or one loaded at
 * runtime from a SWF URL, while also managing the renderer's materials. Start swaps the shader on
 * every shared material, and LateUpdate reapplies the render queue and copies a UIPanel's alpha
 * each frame. SetExternalSwf attaches a WWWMovieClip, reports completion or error through the
 * MCBBCallback, and GotoAndStop/GotoAndPlay then target that clip. A static per-URL use count,
 * incremented on each successful load and decremented on replace or destroy, decides when a loaded
 * SWF is unloaded.
 */
using UnityEngine;
using Qualaro.Unity.Base;
using pumpkin.display;
using System.Collections.Generic;
using pumpkin.events;

namespace Framework.Base
{
	public class MovieClipBehaviourBase : MovieClipBehaviour
	{
		//遺贈クリッピングオブジェクト
		[SerializeField] private GameObject _crippingObject;
		
		//遺贈同期アルファオブジェクト
		[SerializeField] private GameObject _alphaSyncObject;
		
		/// <summary>
		/// Becomes true on the first SetExternalSwf call with a non-empty URL and is never reset,
		/// so from then on frame commands go to _wwwMovieClip instead of movieClip.
		/// </summary>
		protected bool _useExternalSwf = false;
		protected WWWMovieClip _wwwMovieClip;
		
		//描画順
		[SerializeField]private int rQueue = 4000;
		
		//SWF使用ロケーションとその利用回数
		private static Dictionary<string,int> _useSwfCount = new Dictionary<string, int>();
		//呼び出し主
		private MCBBCallback _mcbbCallback = null;
		//スワブのURL
		protected string _url = string.Empty;
		
		private Rect rectZero = new Rect(0,0,0,0);
		private Rect rectNone = new Rect(0,0,1,1);
		
		public delegate void MCBBCallback(MCBBEvent e , MovieClipBehaviourBase target);
		/**
		 * イベントタイプ
		 */
		public enum MCBBEvent
		{
			//読み込み正常終了
			LOAD_COMPLETE,
			//読み込み失敗
			LOAD_ERROR,
		}
		
		//====================================================================
		/// SWF使っている数をカウント 
		/// @param    key:String 	
		/// @param    add:Boolean 加算するかどうか
		/// @return   0:変更なし 0未満:減算終了 0より大きい:増減したカウントを返す
		private static int _updateUseCount( string key , bool add){
		    int rt = 0;
		    if(add){
		      if( _useSwfCount.ContainsKey(key)){
		        _useSwfCount[key] += 1;
		      } else {
		        _useSwfCount.Add(key,1);
		      }
		      rt = _useSwfCount[key];
		    } else {

		      if( _useSwfCount.ContainsKey(key)){
		        _useSwfCount[key]--;
				if(_useSwfCount[key] < 0) _useSwfCount[key] = 0;
		        rt = _useSwfCount[key];
		      }
		    }
		    return rt;
		}
		
		//====================================================================
		//初期化
		public virtual void Start()
		{
			
			movieClip.name = name;
			
			
			// The shader is assigned to the shared materials, so every renderer using the same
			// material assets picks it up, not just this one.
			Shader aShader = Resources.Load("Shaders/SpineShader",typeof( Shader )) as Shader;
			
			Material[] matArr = gameObject.GetComponent<MeshRenderer>().renderer.sharedMaterials;
			for (int im = matArr.Length,i= 0; i < im; i++) {
				if (matArr [i] != null) {
					matArr [i].shader = aShader;
					Debug.Log("Shareder名設定 currentName => "+matArr [i].shader.name);				
				}
			}
			Debug.Log("Shareder 再設定 名前設定完了");
		}
		
		//==================================================================
		public virtual void OnDestroy()
		{
			// The count is raised only on COMPLETE, so a clip that never finished loading gives 0
			// here and is unloaded too.
			if (_updateUseCount(_url, false) <= 0) {
				if (_wwwMovieClip != null) {
					_wwwMovieClip.unload();
				}
			}
		}
		public override void Update()
		{
			base.Update();
		}
		//Spine用
		public void LateUpdate()
		{
			// LateUpdate runs after all Update calls, so the queue and alpha set here win over
			// anything changed earlier in the frame.
			if (!gameObject) { return;}
			if (!gameObject.GetComponent<MeshRenderer>()) {return;}
			int i;
			Material[] matArr = gameObject.GetComponent<MeshRenderer>().renderer.sharedMaterials;
			int ii = matArr.Length;
			for (i = 0; i < ii; i++) {
				if (matArr [i] != null) {
					// Reapplied every frame, so a change through rqueue takes effect on the next
					// LateUpdate.
					matArr [i].renderQueue = rQueue;				
				}
			}
			EqualizeAlphaAt();
		}
		
		
		/// <summary>
		/// テクスチャのセット
		/// </summary>
		/// <param name="texture">テクスチャオブジェクト</param>
		public void SetTexture(Texture texture){
				
				
				MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
				if (mr == null) {return;}
				Material[] matArr = mr.renderer.sharedMaterials;
				int im, i;
				for (im = matArr.Length,i = 0; i < im; i++)
				{
					if (matArr [i] != null)
					{
						matArr [i].mainTexture = texture;
		
					}
				}
		}
		
		
		public void OnTriggerStay2D(Collider2D other)
		{
		}
		
		
		//============================================
		/// <summary>
		/// アルファの同期をとる
		/// 現在はUIPanelにのみ適応可能
		/// </summary>
		public void EqualizeAlphaAt()
		{
			// With no sync object this is a no-op, and the clip keeps whatever alpha it was given.
			if (!_alphaSyncObject) {return;}
			UIPanel p = _alphaSyncObject.GetComponent<UIPanel>();
			if (p != null && movieClip != null) {
				// Only a UIPanel is read; a sync object without one leaves alpha untouched.
				movieClip.alpha = p.alpha;		
			}
		}
		
		/// <summary>
		/// スワブの読み込みを設定
		/// </summary>
		/// <param name="url">読み込むスワブのURL</param>
		/// <param name="mcName">読み込むSWFから読み込むムービークリップのインスタンス名</param>
		/// <param name="callback">呼び出し主を設定</param>
		public void SetExternalSwf(string url ,string mcName  , MCBBCallback callback = null) {
			// A null or empty URL returns before anything changes, so the current external clip
			// stays attached.
			if (url == null || url == string.Empty) return;
			
			if (_wwwMovieClip != null) {
				// The previous clip is detached and released from the shared count before its
				// reference is overwritten; it is unloaded only when no other instance still
				// counts it.
				movieClip.removeChild(_wwwMovieClip);
				if (_updateUseCount(_url, false) <= 0) {
					_wwwMovieClip.unload();
				}
			}
			
			_mcbbCallback = callback;
		
			_url = url;
			
			_useExternalSwf = true;
			_wwwMovieClip = new WWWMovieClip(url ,mcName);
			// Captured so each handler can tell whether its clip is still current. Events from a
			// clip replaced by a later call are ignored instead of firing the new callback.
			WWWMovieClip loadingClip = _wwwMovieClip;
			
			
			movieClip.addChild(_wwwMovieClip);
			_wwwMovieClip.addEventListener(ErrorEvent.ERROR , (e)=>{
				if (loadingClip != _wwwMovieClip) return;
				DispatchEvent(MCBBEvent.LOAD_ERROR);
			});
			
			_wwwMovieClip.addEventListener(CEvent.COMPLETE , (e)=>{
				if (loadingClip != _wwwMovieClip) return;
				// Counting happens on success only, matching the decrements in OnDestroy and
				// SetExternalSwf.
				_updateUseCount(_url , true);
				
				_wwwMovieClip.name = mcName;
				DispatchEvent(MCBBEvent.LOAD_COMPLETE);
			});
		}
		/// <summary>
		/// スワブファイル内のツリーを調べる
		/// </summary>
		/// <returns>The all symbols.</returns>
		/// <param name="log">Log.</param>
		/// <param name="clip">Clip.</param>
		/// <param name="depth">Depth.</param>
		public string DumpAllSymbols(string log,MovieClip clip,int depth){
		
			// A missing or non-MovieClip child ends up here and contributes only a newline.
			if (clip == null) return "\n";
			
			
			
			int i = 0;
			int di = depth;
			string depthStr = string.Empty;
			// Four spaces per level: depth 2 gives an eight-space prefix.
			while (di-- != 0) {
				depthStr += "    ";
			}
			
			log += (depthStr+ "-------------------------------\n");
			log += (depthStr+"SymbolName:"+clip.name+"\n");
			log += (depthStr+"frameNames:"+GetFrameLabelsStr(clip)+"\n");
			int numChildren = clip.numChildren;
			log += (depthStr+"numChildren:"+numChildren+"\n");
			if (numChildren != 0) {
				for (i = 0; i < numChildren; i++) {
					MovieClip mc = clip.getChildAt<MovieClip>(i);
					// Each child starts from an empty log and is appended with an extra newline,
					// so siblings are separated by blank lines.
					log += DumpAllSymbols(string.Empty ,mc,depth+1)+"\n";
				}
			}
			return log;
		}
		
		/// <summary>
		/// 親クラスへイベントを告げる
		/// </summary>
		/// <param name="e">Error.</param>
		protected void DispatchEvent(MCBBEvent e){
			// With no callback registered, load results are silently dropped.
			if (_mcbbCallback != null) {
								
				_mcbbCallback(e,this);
			}
		}
		

		/// <summary>
		/// フレームラベルを名前を返してくる
		/// </summary>
		/// <returns>The frame labels.</returns>
		/// <param name="mc">Mc.</param>
		public static List<string> GetFrameLabels(MovieClip mc){
			List<string> frameLabels = new List<string>();
			int len = mc.totalFrames;
			
			int i;
			// Steps through every frame to read its label, keeping each distinct non-empty label
			// in first-seen order. Frames labelled a, a, none, b yield [a, b].
			for (i = 0; i < len; i++) {
				mc.setFrame(i);
				
				if (mc.currentLabel == null || mc.currentLabel == string.Empty) continue;
				if (frameLabels.IndexOf(mc.currentLabel) < 0) {
					frameLabels.Add(mc.currentLabel);
				}
			}
			// Leaves the clip on frame 1 afterwards, so calling this, or DumpAllSymbols, moves the
			// clip's playhead.
			mc.setFrame(1);
			return frameLabels;
		}
		
		/// <summary>
		/// フレームラベル一覧を名前を返してくる
		/// </summary>
		/// <returns>The frame labels.</returns>
		/// <param name="mc">Mc.</param>
		public static string GetFrameLabelsStr(MovieClip mc){
			string str = string.Empty;
			List<string> arr = GetFrameLabels(mc);
			foreach (string label in arr)
			{
				// Every label gets a trailing separator: [a, b] becomes "a/ b/ ".
				str += label+"/ ";
			}
			return str;
		}
		
		
		/// <summary>
		/// アニメーションさせる
		/// </summary>
		/// <param name="to">To.</param>
		public void GotoAndStop(object to)
		{
			if (!_useExternalSwf) {
				movieClip.gotoAndStop(to);
			} else {
				// Before a load is requested or after the clip is cleared, the command is dropped
				// rather than falling back to movieClip.
				if (_wwwMovieClip == null) return;
				_wwwMovieClip.gotoAndStop(to);
			}
		}
		
		/// <summary>
		/// アニメーションさせる
		/// </summary>
		/// <param name="to">To.</param> 
		public void GotoAndPlay(object to) {
			if (!_useExternalSwf) {
				movieClip.gotoAndPlay(to);
			} else {
				if (_wwwMovieClip == null) return;
				_wwwMovieClip.gotoAndPlay(to);
			}
		}
		
		
		/// <summary>
		/// 同期したいオブジェクトを設定
		/// </summary>
		/// <param name="obj">Object.</param>
		public void SetCrippingObject(GameObject obj)
		{
			_crippingObject = obj;
		}
		
		/// <summary>
		/// 同期したいオブジェクトを設定
		/// </summary>
		/// <param name="obj">Object.</param>
		public void SetAlphaSyncObject(GameObject obj)
		{
			_alphaSyncObject = obj;
		}
		
		
		
		
		/// <summary>
		/// Gets or sets the synchro target.
		/// </summary>
		/// <value>The synchro target.</value>
		public GameObject crippingObject {
			get {
				return _crippingObject;
			}
			set {
				_crippingObject = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the synchro target.
		/// </summary>
		/// <value>The synchro target.</value>
		public GameObject alphaSyncObject {
			get {
				return _alphaSyncObject;
			}
			set {
				_alphaSyncObject = value;
			}
		}


		/// <summary>
		/// 描画順
		/// </summary>
		/// <value>The rqueue.</value>
		public int rqueue {
			get {
				return rQueue;
			}
			set {
				rQueue = value;
			}
		}
		
		
		/// <summary>
		/// 外部から読み込まれたSwfオブジェクトを返してくる
		/// </summary>
		/// <value>The www movie clip.</value>
		public WWWMovieClip wwwMovieClip {
			get {
				return _wwwMovieClip;
			}
		}
	}
}

/*
 * Provides a static, lazily created engine that owns one persistent GameObject carrying an
 * AudioListener and the AudioSource of every audio entry. Clips are grouped into numbered channels
 * held in a dictionary, and adding a clip to an unknown channel creates a non-looping one. Clips
 * come from Resources, from an asset bundle loaded synchronously or asynchronously, or from files
 * loaded one after another; the async paths report LOAD_COMPLETE with the engine as target. Public
 * static methods forward to private instance methods or channel calls, and play requests that find
 * nothing report ENDED later with a null target.
 */
using System;
using System.Collections.Generic;
using Framework.Action;
using Qualaro.Unity.Utils;
using UnityEngine;

namespace Qualaro.Unity.Media
{
	/// <summary>
	/// AFWの音を鳴らすエンジン.
	/// 
	/// オーディオの追加や再生を行う.
	/// </summary>
	public class QUALARO_AudioEngine : QUALARO_AudioEventTarget
	{
		public QUALARO_AudioEngine () {
            // Construction builds the GameObject and channel map, so any access through instance
            // sets up the scene object first.
            this._init ();
		}

        /// <summary>
        /// オーディオオブジェクト
        /// *Prefab生成
        /// </summary>
        private GameObject _object;

        /// <summary>
        /// オーディオ格納チャンネル
        /// *Prefab生成
        /// </summary>
        private Dictionary<int, QUALARO_AudioChannel> _channels;
        
        /// <summary>
        /// オーディオファイル のLoad数.
        /// </summary>
        private int _loadCount;
        
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		private static QUALARO_AudioEngine _singleton = null;
        public static QUALARO_AudioEngine instance
		{
			get
			{
				// Created on first access; the static members go through here, so the first call
				// of any of them builds the engine.
				return _singleton ?? (_singleton = new QUALARO_AudioEngine());
			}
		}

        /// <summary>
        /// Audio Sourceを生成する
        /// </summary>
        /// <returns>Audio Source</returns>
        public static AudioSource CreateAudioSource()
        {
            // All sources share the engine's one GameObject, so they persist with it across scene
            // loads.
            return QUALARO_AudioEngine.instance._object.AddComponent<AudioSource>();
        }

        /// <summary>
        /// AudioListener の有効/無効
        /// </summary>
        public static bool audioListenerEnabled
        {
            get
            {
                // Reads the listener added in _init on the engine object.
                return QUALARO_AudioEngine.instance._object.GetComponent<AudioListener >().enabled;
            }
            set
            {
                QUALARO_AudioEngine.instance._object.GetComponent<AudioListener >().enabled = value;
            }
        }


        /// <summary>
        /// 初期化
        /// </summary>
        private void _init()
        {
            // An existing object with this name is destroyed before the replacement is created, so
            // its listener and sources do not linger beside the new one.
            GameObject go = GameObject.Find("F_QUALARO_AudioEngine");
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
            
            this._object = new GameObject("F_QUALARO_AudioEngine");
            this._object.AddComponent<AudioListener >();
            // Keeps the object, and with it every AudioSource, alive across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(this._object);
            
            this._channels = new Dictionary<int, QUALARO_AudioChannel>();
        }

        /// <summary>
        /// チャンネル追加
        /// </summary>
		/// <param name="channelId">Channel index</param>
		/// <param name="useLoop">If set to <c>true</c> use loop.</param>
        public static QUALARO_AudioChannel AddChannnel(int channelId, bool useLoop = false)
        {
            QUALARO_AudioEngine instance = QUALARO_AudioEngine.instance;
            // An existing channel is returned as is, so useLoop only applies when the channel is
            // first created.
            if (!instance._channels.ContainsKey(channelId))
            {
                instance._channels[channelId] = new QUALARO_AudioChannel(channelId, useLoop);
            }
            return instance._channels[channelId];
        }

        /// <summary>
        /// チャンネルの取得
        /// </summary>
	    /// <returns>Channel .</returns>
		/// <param name="channelId">Channel index</param>
        public static QUALARO_AudioChannel GetChannel(int channelId)
        {
            QUALARO_AudioEngine instance = QUALARO_AudioEngine.instance;
            // Returns null for an unknown id; callers such as _AddAudio then create the channel.
            return (!instance._channels.ContainsKey(channelId)) ? null : instance._channels[channelId];
        }

        /// <summary>
        /// 指定したチャンネルに音素材を追加
        /// </summary>
        /// <param name="channelId">Channel index</param>
        /// <param name="key">Key.</param>
        /// <param name="clip">Clip.</param>
        /// <param name="retain">If set to <c>true</c> retain.</param>
        public static void AddAudio(int channelId, string key, AudioClip clip, bool retain = false)
        {
            QUALARO_AudioEngine.instance._AddAudio(channelId, key, clip, retain);
        }

        /// <summary>
        /// 指定したチャンネルに音素材を追加する
        /// *音声の読み込みをresourcesから行う
        /// </summary>
		/// <param name="path">Path.</param>
		/// <param name="key">Key.</param>
		/// <param name="channelId">Channel index</param>
		/// <param name="retain">If set to <c>true</c> retain.</param>
        public static void AddAudioWithResources(string path, string key, int channelId, bool retain = false)
        {
            // Resources.Load returns null when no clip is found at path, and _AddAudio then
            // ignores it.
            QUALARO_AudioEngine.AddAudio(channelId, key, Resources.Load<AudioClip>(path), retain);
        }

        /// <summary>
        /// 音声を指定したバンドルファイルから読み込んで指定したチャンネルに追加する
        /// </summary>
        /// <param name="bundlePath">Bundle name.</param>
        /// <param name="clipInfos">Clip infos.</param>
        public static void AddAudioWithBundle(string bundlePath, List<QUALARO_LoadAudioInfo> clipInfos)
        {
            // A null bundle makes the internal step return without adding anything.
            AssetBundle ass = Qualaro.Unity.Utils.QUALARO_AssetManager.LoadAssetBundle(bundlePath);
            _AddAudioWithBundleInternal(ass, clipInfos);
        }

        /// <summary>
        /// 音声を指定したバンドルファイルから読み込んで指定したチャンネルに追加する(非同期)
        /// </summary>
        /// <param name="bundlePath">Bundle name.</param>
        /// <param name="clipInfos">Clip infos.</param>
        public static void AddAudioWithBundleAsync(string bundlePath, List<QUALARO_LoadAudioInfo> clipInfos, QUALARO_AudioDelegate callback = null)
        {
            // The completion callback reports LOAD_COMPLETE even when the bundle came back null
            // and nothing was added.
            Qualaro.Unity.Utils.QUALARO_AssetManager.LoadAssetBundleAsync(bundlePath, delegate(AssetBundle ab)
                {
                    _AddAudioWithBundleInternal(ab, clipInfos);

                    if (callback != null)
                    {
                        callback.Invoke(QUALARO_AudioEventType.LOAD_COMPLETE, QUALARO_AudioEngine.instance);
                    }
                });
        }

        private static void _AddAudioWithBundleInternal(AssetBundle ab, List<QUALARO_LoadAudioInfo> clipInfos)
        {
            if (ab == null)
            {
                return;
            }
            
            // Each info's key doubles as the asset name inside the bundle and as the key in the
            // channel; its path is not used here.
            foreach (QUALARO_LoadAudioInfo c in clipInfos)
            {
                AudioClip clip = ab.Load(c.key, typeof(AudioClip)) as AudioClip;
                if (clip == null)
                {
                    continue;
                }
                QUALARO_AudioEngine.instance._AddAudio(c.channelId, c.key, clip, c.retain);
            }
            // Unload(false) releases the bundle but keeps the clips already loaded from it, which
            // the new AudioSources still reference.
            ab.Unload(false);
        }

        /// <summary>
        /// 音声を指定したファイルから読み込んで指定したチャンネルに追加する(非同期)
        /// </summary>
        /// <param name="clipInfos">情報リスト</param>
        /// <param name="callback">コールバック</param>
        public static void AddAudioWithFileAsync(List<QUALARO_LoadAudioInfo> clipInfos, QUALARO_AudioDelegate callback = null)
        {
            // ファイルを音声データに変換
            _AddAudioWithFileAsyncInternal(0, clipInfos, callback);
        }

        /// <summary>
        /// Loads the infos one at a time: each completion adds its clip and calls this method with
        /// count + 1. With three infos, calls with 0, 1 and 2 load files and the call with 3 fires
        /// LOAD_COMPLETE; an empty list fires it at once, synchronously.
        /// </summary>
        private static void _AddAudioWithFileAsyncInternal(int count, List<QUALARO_LoadAudioInfo> clipInfos, QUALARO_AudioDelegate callback = null)
        {
            // 有効なデータを取得
            QUALARO_LoadAudioInfo info = count < clipInfos.Count ? clipInfos[count] : null;
            if (info != null)
            {
                // 音声ファイルをロードして追加
                QUALARO_AssetManager.LoadAudioClip(info.path, info.audioType  , delegate(AudioClip clip)
                    {
                        // 音声ロード完了.
                        QUALARO_AudioEngine.AddAudio(info.channelId, info.key, clip, info.retain);
                        // If the loader hands back a null clip, _AddAudio drops it and the chain
                        // still moves on.
                        _AddAudioWithFileAsyncInternal(count + 1, clipInfos, callback);
                    }
                 );
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(QUALARO_AudioEventType.LOAD_COMPLETE, QUALARO_AudioEngine.instance);
                }
            }
        }


        private void _AddAudio(int channelId, string key, AudioClip clip, bool retain = false)
        {
            // A null clip adds nothing and leaves any existing entry under the key untouched.
            if (clip == null)
            {
                return;
            }
            QUALARO_AudioChannel ch = QUALARO_AudioEngine.GetChannel(channelId);
            if (ch == null)
            {
                // Missing channels are created here without looping.
                ch = QUALARO_AudioEngine.AddChannnel(channelId, false);
            }
            // The channel replaces and destroys any entry already stored under the same key.
            ch.AddAudio(key, clip, retain);
        }

        /// <summary>
        /// 指定したチャンネルの音声を削除する.
        /// </summary>
		/// <param name="channelId">Channel index</param>
		/// <param name="key">Key.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="cleanup">If set to <c>true</c> cleanup.</param>
        public static void RemoveAudio(int channelId, string key, bool force = false, bool cleanup = true)
        {
            QUALARO_AudioEngine.instance._RemoveAudio(channelId, key, force, cleanup);
        }

        private void _RemoveAudio(int channelId, string key, bool force = false, bool cleanup = true)
        {
            QUALARO_AudioChannel ch = QUALARO_AudioEngine.GetChannel(channelId);
            if (ch == null)
            {
                // An unknown channel makes removal a no-op.
                return;
            }
            ch.RemoveAudio(key, force, cleanup);
        }

        /// <summary>
        /// Returns true when the channel holds the key; the entry's own Play still reports ENDED
        /// early if it was destroyed.
        /// </summary>
        public static bool Play(int channelId, string key, QUALARO_AudioDelegate callback = null)
        {
            return QUALARO_AudioEngine.instance._Play(channelId, key, callback);
        }

        /// <summary>
        /// 指定したチャンネルにある音声を再生する
        /// </summary>
        /// <returns><c>true</c>, if play was _ played, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="callback">Callback.</param>
        private bool _Play(int channelId, string key, QUALARO_AudioDelegate callback = null)
        {
            QUALARO_AudioChannel ch = QUALARO_AudioEngine.GetChannel(channelId);
            if (ch != null)
            {
                return ch.Play(key, callback);
            }
            
            // With no such channel the callback still gets ENDED with a null target, deferred
            // through CallWaitForOneFrame like the channel's own missing-key path.
            if (callback != null)
            {
                Singleton<CustomAction>.Instance.CallWaitForOneFrame(delegate
                {
                    callback.Invoke(QUALARO_AudioEventType.ENDED, null);
                });
            }
            return false;
        }

        /// <summary>
        /// 指定したチャンネルにある音声を止める
        /// </summary>
		/// <param name="channelId">Channel index</param>
		/// <param name="key">Key.</param>
        public static void Stop(int channelId, string key)
        {
            QUALARO_AudioEngine.instance._Stop(channelId, key);
        }

        private void _Stop(int channelId, string key)
        {
            QUALARO_AudioChannel ch = QUALARO_AudioEngine.GetChannel(channelId);
            if (ch != null)
            {
                ch.Stop(key);
            }
        }

        /// <summary>
        /// 指定したチャンネルのサウンドを全て止める
        /// </summary>
        /// <param name="channelId">Channel identifier.</param>
        public static void StopAllAt(int channelId)
        {
            QUALARO_AudioEngine.instance._StopAllAt(channelId);
        }

        private void _StopAllAt(int channelId)
        {
            QUALARO_AudioChannel ch = QUALARO_AudioEngine.GetChannel(channelId);
            if (ch != null)
            {
                ch.StopAll();
            }
        }

        /// <summary>
        /// 現在まわっているオーデイオを全てストップさす.
        /// </summary>
        public static void StopAll()
        {
            QUALARO_AudioEngine.instance._StopAll();
        }

        private void _StopAll()
        {
            // Walks every channel and stops each entry; entries stay registered and can be played
            // again.
            foreach (KeyValuePair<int, QUALARO_AudioChannel> pair in this._channels)
            {
                if (pair.Value != null)
                {
                    pair.Value.StopAll();
                }
            }
        }

        /// <summary>
        /// Exits the specified channelId and key.
        /// </summary>
        /// <param name="channelId">Channel identifier.</param>
        /// <param name="key">Key.</param>
        public static bool Exits(int channelId, string key)
        {
            // Presence check only: true means the key is registered, not that it is playing.
            QUALARO_AudioChannel channel = GetChannel(channelId);
            if (channel == null)
            {
                return false;
            }
            return channel.Exits(key);
        }
	}
}

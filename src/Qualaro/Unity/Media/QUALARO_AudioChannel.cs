/*
 * Keeps the audio entries of one channel in a dictionary keyed by string and routes play, stop and
 * removal requests to them. Each entry gets its own AudioSource when added, and its source volume
 * is set at play time as this channel's volume times the entry's own volume. Entries flagged
 * retain survive ordinary removal and are dropped only by a forced removal or by Destroy. A
 * destroyed entry calls back into RemoveAudio, so removal and destruction here are written to
 * tolerate that re-entry.
 */
using Qualaro.Unity.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qualaro.Unity.Media
{
	/// <summary>
	/// いずれかのチャンネル管理クラス.
	/// </summary>
	public class QUALARO_AudioChannel : QUALARO_AudioEventTarget
	{
        private int _channelId = -1;
        
        private bool _loop;
        
        /// <summary>
        /// Channel volume, starting at 0.5; it is read only when an entry starts playing, so a
        /// change takes effect on the next Play.
        /// </summary>
        private float _volume = 0.5f;

        private Dictionary<string, QUALARO_AudioData> _audios = new Dictionary<string, QUALARO_AudioData>();

        public QUALARO_AudioChannel(int channelId, bool loop)
        {
            this._channelId = channelId;
            this._loop = loop;
            this._volume = 0.5f;
        }

        public int channelId
        {
            get
            {
                return this._channelId;
            }
        }

        public bool loop
        {
            get
            {
                return this._loop;
            }
            set
            {
                this._loop = value;
            }
        }

        public float volume
        {
            get
            {
                return this._volume;
            }
            set
            {
                this._volume = value;
            }
        }

        public string[] keys
        {
            get
            {
                // Returns a copy of the keys, which lets Destroy remove entries while walking it.
                string[] keys = new string[this._audios.Keys.Count];
                this._audios.Keys.CopyTo(keys, 0);
                return keys;
            }
        }

        public void AddAudio(string key, AudioClip clip, bool retain = false)
        {
            // A new AudioData and AudioSource are always created; an existing entry with the same
            // key is destroyed and replaced.
            QUALARO_AudioData audioData = new QUALARO_AudioData(this, key, clip);
            audioData.retain = retain;
            if (this._audios.ContainsKey(key))
            {
                this._audios[key].Destroy();
                this._audios[key] = audioData;
            }
            else
            {
                this._audios.Add(key, audioData);
            }
        }

        public void RemoveAudio(string key, bool force = false, bool cleanup = true)
        {
            if (!this._audios.ContainsKey(key))
            {
                return;
            }
            // Without force, a retained entry is left in place and the call does nothing.
            if (!force && this._audios[key].retain)
            {
                return;
            }
            // With cleanup, the entry's Destroy first calls back into this method without cleanup,
            // which may already remove the key; assigning null re-adds it, so the key is dropped
            // below whether or not the nested call removed it.
            if (cleanup)
            {
                this._audios[key].Destroy();
                this._audios[key] = null;
            }
            this._audios.Remove(key);
        }

        public bool Play(string key, QUALARO_AudioDelegate callback = null)
        {
            if (this.Exits(key))
            {
                QUALARO_Debug.Log("QUALARO_AudioChannel.Play() channel => " + this.channelId + " QUALARO_AudioChannel.Play key => " + key);

                this._audios[key].Play(callback);
                return true;
            }

            // A missing key still reports ENDED with a null target, deferred through
            // CallWaitForOneFrame, so callers waiting on the callback are not left hanging.
            if (callback != null)
            {
                Singleton<Framework.Action.CustomAction>.Instance.CallWaitForOneFrame(delegate
                {
                    callback.Invoke(QUALARO_AudioEventType.ENDED, null);
                });
            }
            return false;
        }

        public void Stop(string key)
        {
            if (this.Exits(key))
            {
                this._audios[key].Stop();
            }
        }

        public void StopAll()
        {
            foreach (KeyValuePair<string, QUALARO_AudioData> pair in this._audios)
            {
                // Null entries are skipped.
                if (pair.Value != null)
                {
                    pair.Value.Stop();
                }
            }
        }

        public bool Exits(string key)
        {
            return this._audios.ContainsKey(key);
        }

        public void Destroy()
        {
            foreach (string current in this.keys)
            {
                // Each entry's Destroy may remove its key through RemoveAudio; setting null then
                // re-adds the key before the final Remove, and retained entries are destroyed here
                // too.
                this._audios[current].Destroy();
                this._audios[current] = null;
                this._audios.Remove(current);
            }
        }
	}
}

/*
 * Wraps one clip in its own AudioSource on the engine's shared object and plays it through a
 * coroutine that reports PLAY and ENDED to an optional callback. The source volume is the owning
 * channel's volume times this entry's volume, applied each time playback starts. Stop and Destroy
 * both end the polling loop, so a pending ENDED callback still fires; Destroy also detaches the
 * entry from its channel and destroys the AudioSource component.
 */
using Qualaro.Unity.Utils;
using Framework.Action;
using System;
using UnityEngine;

namespace Qualaro.Unity.Media
{
    /// <summary>
    /// オーディオのデータを持つクラス.
    /// </summary>
    public class QUALARO_AudioData : QUALARO_AudioEventTarget
    {
        private QUALARO_AudioChannel _channel;

        private string _key;

        /// <summary>
        /// Stays at 1.0 as nothing here changes it, so with a channel volume of 0.5 the source
        /// plays at 0.5.
        /// </summary>
        private float _volume = 1.0f;

        private AudioSource _source;

        private AudioClip _clip;

        private bool _retain;

        private QUALARO_AudioDelegate _callback;

        public QUALARO_AudioData(QUALARO_AudioChannel channel, string key, AudioClip clip)
        {
            this._channel = channel;
            this._key = key;
            // Creating the source goes through the engine singleton, which builds the engine
            // object on first use.
            this._source = QUALARO_AudioEngine.CreateAudioSource();
            this._source.clip = clip;
        }

        public QUALARO_AudioChannel channel
        {
            get
            {
                return this._channel;
            }
        }

        public string key
        {
            get
            {
                return this._key;
            }
        }

        public AudioSource source
        {
            get
            {
                return this._source;
            }
        }

        public float volume
        {
            get
            {
                return this._volume;
            }
        }

        public bool retain
        {
            get
            {
                return this._retain;
            }
            set
            {
                this._retain = value;
            }
        }

        public void Play(QUALARO_AudioDelegate callback = null)
        {
            this._callback = callback;
            // After Destroy the channel and source are null, so playback is refused and ENDED is
            // reported later with a null target.
            if (this._channel == null || this._source == null)
            {
                if (callback != null)
                {
                    Singleton<CustomAction>.Instance.CallWaitForOneFrame(delegate
                    {
                        callback.Invoke(QUALARO_AudioEventType.ENDED, null);
                    });
                }
                return;
            }
            
            this._SetVolume();

            // The coroutine runs on the QualaroUnity singleton, since this class is not a
            // MonoBehaviour and cannot start one itself.
            QUALARO_SingletonMonoBehaviour<QualaroUnity>.instance.StartCoroutine (_PlayInternal ());
        }

        protected System.Collections.IEnumerator _PlayInternal ()
        {
            // The callback is copied so a later Play that replaces _callback does not change which
            // callback this run reports to.
            QUALARO_AudioDelegate callback = this._callback;
            this._source.Play();

            if (callback != null) {
                callback.Invoke (QUALARO_AudioEventType.PLAY, this);
            }

            // Polls once per frame until the source stops or is cleared by Destroy.
            while( this._source != null && this._source.isPlaying == true)
            {
                yield return new WaitForEndOfFrame();
            }

            if (callback != null) {
                callback.Invoke (QUALARO_AudioEventType.ENDED, this);
            }

            yield return null;
        }


        public void Stop()
        {
            if (this._channel == null || this._source == null)
            {
                return;
            }

            this._source.Stop();
        }

        private void _SetVolume(float volume = -1)
        {
            // -1 is a sentinel meaning use this entry's own volume.
            if (volume == -1)
            {
                volume = this._volume;
            }
            this._source.volume = this._channel.volume * volume;
        }

        public void Destroy()
        {
            if (this._channel != null)
            {
                // Cleanup is false so the channel only drops the key instead of calling Destroy on
                // this entry again; a retained entry stays registered.
                this._channel.RemoveAudio(this._key, false, false);
            }
            
            this._channel = null;
            this._key = null;
            
            UnityEngine.Object.Destroy(this._clip);
            this._clip = null;
            
            UnityEngine.Object.Destroy(this._source);
            this._source = null;
        }
    }
}

/*
 * Loads and plays character voice clips on one audio channel, grouped by screen or scene. Each
 * Setup method stores an optional completion callback under a fixed name and starts a coroutine on
 * the app director. That coroutine builds a list of clip loads, where each file path is the
 * character type number plus the key, waits for the engine's load callback, then fires and drops
 * the stored callback. The matching PlayVoiceFor methods pick a key, mostly at random for a random
 * type or the player's own character, and hand it to PlayVoice. The puzzle setup fills the cut-in
 * and individual key tables, and the individual setup keeps a bounded list of characters whose
 * voices are loaded.
 */
#define DEBUG_LOG_OVERWRAP

using System;
using Qualaro.Unity.Media;
using Framework.Action;
using Game.Scripts.Common.Data;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Game.Scripts.Common.Global
{
    public class AppSound
    {
        /// <summary>
        /// Every clip in this class is loaded into, played on, stopped on and removed from this one
        /// channel number, so a new voice always cuts off the previous one.
        /// </summary>
        const int CHANNEL_VOICE = 2;

        /// <summary>
        /// Pending completion callbacks keyed by setup name ("title", "gacha", "puzzle" and so on).
        /// Because Setup methods use Dictionary.Add, calling the same Setup again before its
        /// coroutine has notified throws ArgumentException; the entry is removed on notify, so
        /// sequential calls are fine.
        /// </summary>
        static Dictionary<string, OnSetuped> _callbacks = new Dictionary<string, OnSetuped>();

        /// <summary>
        /// Filled only by the puzzle setup, and only for the player's own character type: the
        /// cut-in key list and the one or two individual keys. The two puzzle play methods that
        /// read these throw KeyNotFoundException if the setup has not run for the current type.
        /// </summary>
        static Dictionary<OsomatsuType, string[]> _cutinKeys = new Dictionary<OsomatsuType, string[]>();
        static Dictionary<OsomatsuType, string[]> _individualKeys = new Dictionary<OsomatsuType, string[]>();
        /// <summary>
        /// Character ids whose individual voices have been queued for loading, oldest first; used
        /// as a small cache so repeated individual setups skip reloading and the oldest entry is
        /// evicted once the list grows past 30.
        /// </summary>
        static List<int> _validVoiceCharaIds = new List<int>();

        public delegate void OnSetuped( string name );

        /// <summary>
        /// Picks a type uniformly from the repository list; Random.Range with int arguments
        /// excludes the upper bound, so with 6 types the index is 0 to 5. An empty list would make
        /// the indexer throw.
        /// </summary>
        static OsomatsuType randomType {
            get {
                var types = OsomatsuRepositories.GetTypes( );
                var randomIndex = UnityEngine.Random.Range( 0, types.Count );
                return types[randomIndex];
            }
        }

        /// <summary>
        /// Creates the voice channel at full volume with the audio listener enabled; the Setup and
        /// Play methods all address this channel.
        /// </summary>
        public static void Init() {
            QUALARO_AudioEngine.audioListenerEnabled = true;
            var voiceChannel = QUALARO_AudioEngine.AddChannnel( CHANNEL_VOICE, false );
            voiceChannel.volume = 1.0f;
        }

        /// <summary>
        /// Single entry point for playback. With the option on, everything on the voice channel is
        /// stopped before the new key plays, so voices never overlap. With it off, nothing plays,
        /// but a supplied callback still gets ENDED with a null target one frame later, so callers
        /// that chain on the end of a voice keep moving either way.
        /// </summary>
        public static void PlayVoice( string key, QUALARO_AudioDelegate callback = null ) {

			var option = Singleton<OptionRepositories>.Instance;
			if (option.GetSEOption())
			{
				QUALARO_AudioEngine.StopAllAt(CHANNEL_VOICE);
				QUALARO_AudioEngine.Play(CHANNEL_VOICE, key, callback);
			}
			else if (callback != null)
			{
				Singleton<CustomAction>.Instance.CallWaitForOneFrame(() =>{
					callback(QUALARO_AudioEventType.ENDED, null);
				});
			}
        }

        /// <summary>
        /// Invoked as the last step of every setup coroutine. A null callback is allowed and just
        /// skipped; the entry is removed either way so the same setup name can be registered again.
        /// </summary>
        static void _NotifySetuped( String name ) {

            if( _callbacks .ContainsKey( name ) && _callbacks[name] != null ) {
                _callbacks[name] (name);
            }
            _callbacks.Remove( name );
        }

        /// <summary>
        /// Queues the start voices of every type so the title screen can pick any of them at
        /// random.
        /// </summary>
        public static void SetupTitleVoices( OnSetuped callback = null ) {

            _callbacks.Add( "title", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupTitleVoicesInternal() );
        }

        /// <summary>
        /// Load step shared in shape by all setup coroutines: one load info per key with the key as
        /// both clip name and file name, e.g. type 3 and key k give the path
        /// server_assets/4ZuD/3/k. The flag is set from inside the engine's callback and the loop
        /// yields one frame per check, so notification happens on the first frame after that
        /// callback runs.
        /// </summary>
        static IEnumerator _SetupTitleVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var keys = VoiceKey.startKeys[types[i]];
                var len = keys.Length;
                for( int j = 0 ; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys[j], CHANNEL_VOICE, dirPath + keys[j], false, AudioType.MPEG )); 

                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate( QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target ) {
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "title" );
            yield return null;
        }

        /// <summary>
        /// Both the type and the key are random, so any start voice loaded by the title setup can
        /// play. It assumes that setup has completed.
        /// </summary>
        public static void PlayVoiceForTitle( QUALARO_AudioDelegate callback = null ) {

            var keys = VoiceKey.startKeys[randomType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], callback );
        }

        /// <summary>
        /// Queues the gacha voices of every type, matching the random type choice in the gacha play
        /// method.
        /// </summary>
        public static void SetupGachaVoices( OnSetuped callback = null ) {

            _callbacks.Add( "gacha", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupGachaVoicesInternal() );
        }

        static IEnumerator _SetupGachaVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var keys = VoiceKey.playGachaKeys[types[i]];
                var len = keys.Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys[j], CHANNEL_VOICE, dirPath + keys[j], false, AudioType.MPEG ));
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "gacha" );
            yield return null;
        }

        /// <summary>
        /// No end callback is passed, so callers cannot chain on this voice finishing.
        /// </summary>
        public static void PlayVoiceForPlayGacha() {

            var keys = VoiceKey.playGachaKeys[randomType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex] );
        }

        /// <summary>
        /// Loads the play-puzzle voices of every type under the name "main", though the matching
        /// play method uses only the player's own type.
        /// </summary>
        public static void SetupMainVoices( OnSetuped callback = null ) {

            _callbacks.Add( "main", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupMainVoicesInternal() );
        }

        public static IEnumerator _SetupMainVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var keys = VoiceKey.playPuzzleKeys[types[i]];
                var len = keys.Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys[j], CHANNEL_VOICE, dirPath + keys[j], false, AudioType.MPEG ));
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "main" );
            yield return null;
        }

        /// <summary>
        /// Reads the player's current main character on each call, so it follows any change made
        /// after setup as long as that type's keys were loaded.
        /// </summary>
        public static void PlayVoiceForPlayPuzzle( QUALARO_AudioDelegate callback = null ) {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var type = (OsomatsuType)oshimatsu.masterData.type;
            var keys = VoiceKey.playPuzzleKeys[type];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], callback );
        }

        /// <summary>
        /// Must complete before the cut-in and random puzzle voices are played, because only this
        /// setup fills the tables those methods read.
        /// </summary>
        public static void SetupPuzzleVoices( OnSetuped callback = null ) {

            _callbacks.Add( "puzzle", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupPuzzleVoicesInternal() );
        }

        /// <summary>
        /// Clearing first lets the Add calls below succeed on a second run and drops entries for a
        /// main character the player no longer has. Combo and roulette voices are queued for every
        /// type because their play methods take any character id, while cut-in and individual
        /// voices are queued only for the player's own type.
        /// </summary>
        public static IEnumerator _SetupPuzzleVoicesInternal() {

            _cutinKeys.Clear( );
            _individualKeys.Clear( );

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var keys_combo = VoiceKey.puzzleComboKeys[types[i]];
                var keys_roulette = VoiceKey.puzzleRouletteKeys[types[i]];
                var len = keys_combo.Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys_combo[j], CHANNEL_VOICE, dirPath + keys_combo[j], false, AudioType.MPEG ));
                }
                len = keys_roulette.Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys_roulette[j], CHANNEL_VOICE, dirPath + keys_roulette[j], false, AudioType.MPEG ));
                }

                if( oshimatsuType == types[i] ) {

                    var cutinKeys = new List<string>();
                    var indiKeys = new List<string>();
                    infos.Add ( new QUALARO_LoadAudioInfo( oshimatsu.masterData.voiceKeyCutin, CHANNEL_VOICE, dirPath + oshimatsu.masterData.voiceKeyCutin, false, AudioType.MPEG ));
                    cutinKeys.Add(oshimatsu.masterData.voiceKeyCutin);

                    infos.Add ( new QUALARO_LoadAudioInfo( oshimatsu.masterData.voiceKeyIndividual1, CHANNEL_VOICE, dirPath + oshimatsu.masterData.voiceKeyIndividual1, false, AudioType.MPEG ));
                    indiKeys.Add(oshimatsu.masterData.voiceKeyIndividual1);

                    // When both individual keys are the same, the clip is queued once and the
                    // table holds one key; with different keys it holds two, e.g. cut-in c plus
                    // individuals a and b give cutin [c] and individual [a, b].
                    if( oshimatsu.masterData.voiceKeyIndividual1 != oshimatsu.masterData.voiceKeyIndividual2 ) {
                        infos.Add ( new QUALARO_LoadAudioInfo( oshimatsu.masterData.voiceKeyIndividual2, CHANNEL_VOICE, dirPath + oshimatsu.masterData.voiceKeyIndividual2, false, AudioType.MPEG ));
                        indiKeys.Add(oshimatsu.masterData.voiceKeyIndividual2);
                    }
                    
                    _cutinKeys.Add( types[i], cutinKeys.ToArray() );
                    _individualKeys.Add( types[i], indiKeys.ToArray() );
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "puzzle" );
            yield return null;
        }

        /// <summary>
        /// Chooses among the cut-in keys stored by the puzzle setup; with one stored key the index
        /// is always 0.
        /// </summary>
        public static void PlayVoiceForPuzzleCutin() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var randomIndex = UnityEngine.Random.Range( 0, _cutinKeys[oshimatsuType].Length );
            PlayVoice( _cutinKeys[oshimatsuType][randomIndex], null );
        }

        /// <summary>
        /// Joins the cut-in and individual keys into one array so every key is equally likely; with
        /// [c] and [a, b] the array is [c, a, b] and each has a one-in-three chance.
        /// </summary>
        public static void PlayVoiceForPuzzleRandom() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var keys1 = _cutinKeys[oshimatsuType];
            var keys2 = _individualKeys[oshimatsuType];
            var keys = new string[keys1.Length + keys2.Length];
            Array.Copy( keys1, keys, keys1.Length );
            Array.Copy( keys2, 0, keys, keys1.Length, keys2.Length );
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        /// <summary>
        /// The combo methods map a character id to its type and use a fixed position in that type's
        /// combo list: 0 for 3 combos, 1 for 5 and 2 for 7, so each list needs at least three keys.
        /// </summary>
        public static void PlayVoiceForPuzzleCombo3( int characterId ) {

            var keys = VoiceKey.puzzleComboKeys[(OsomatsuType)OsomatsuData.GetType(characterId)];
            PlayVoice( keys[0], null );
        }

        public static void PlayVoiceForPuzzleCombo5( int characterId ) {

            var keys = VoiceKey.puzzleComboKeys[(OsomatsuType)OsomatsuData.GetType(characterId)];
            PlayVoice( keys[1], null );
        }

        public static void PlayVoiceForPuzzleCombo7( int characterId ) {

            var keys = VoiceKey.puzzleComboKeys[(OsomatsuType)OsomatsuData.GetType(characterId)];
            PlayVoice( keys[2], null );
        }

        /// <summary>
        /// Any type may be passed here, which is why the puzzle setup loads roulette voices for all
        /// types.
        /// </summary>
        public static void PlayVoiceForPuzzleRoulette( int characterId ) {

            var keys = VoiceKey.puzzleRouletteKeys[(OsomatsuType)OsomatsuData.GetType(characterId)];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        /// <summary>
        /// Loads result and level-up voices for the player's own type only, and rank-up voices for
        /// every type because the rank-up play method picks a random type.
        /// </summary>
        public static void SetupPuzzleResultVoices( OnSetuped callback = null ) {

            _callbacks.Add( "puzzle_result", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupPuzzleResultVoicesInternal() );
        }

        /// <summary>
        /// Both loops build their paths from the same type directory, so per-type voices and
        /// rank-up voices of one type share a folder.
        /// </summary>
        public static IEnumerator _SetupPuzzleResultVoicesInternal() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";

                if( types[i] == oshimatsuType ) {
                    var len = VoiceKey.puzzleResultKeys[types[i]].Length;
                    for( int j = 0; j < len; j++ ) {
                        infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.puzzleResultKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.puzzleResultKeys[types[i]][j], false, AudioType.MPEG ));
                    }
                    len = VoiceKey.levelupEvolveKeys[types[i]].Length;
                    for( int j = 0; j < len; j++ ) {
                        infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.levelupEvolveKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.levelupEvolveKeys[types[i]][j], false, AudioType.MPEG ));
                    }
                    len = VoiceKey.levelupMaxKeys[types[i]].Length;
                    for( int j = 0; j < len; j++ ) {
                        infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.levelupMaxKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.levelupMaxKeys[types[i]][j], false, AudioType.MPEG ));
                    }
                }

                {
                    var len = VoiceKey.rankupKeys[types[i]].Length;
                    for( int j = 0; j < len; j++ ) {
                        infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.rankupKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.rankupKeys[types[i]][j], false, AudioType.MPEG ));
                    }
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "puzzle_result" );
            yield return null;
        }

        /// <summary>
        /// The result, evolve and max-level methods all key on the current main character, so they
        /// rely on the result setup having run for that same type.
        /// </summary>
        public static void PlayVoiceForPuzzleResult() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var keys = VoiceKey.puzzleResultKeys[oshimatsuType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        public static void PlayVoiceForRankup() {

            var keys = VoiceKey.rankupKeys[randomType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        public static void PlayVoiceForLevelupEvolve() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var keys = VoiceKey.levelupEvolveKeys[oshimatsuType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        public static void PlayVoiceForLevelupMax() {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
            var oshimatsuType = (OsomatsuType)oshimatsu.masterData.type;
            var keys = VoiceKey.levelupMaxKeys[oshimatsuType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        /// <summary>
        /// Queues the character-select voices of every type, since the select play method accepts
        /// any character id.
        /// </summary>
        public static void SetupOshimatsuVoices( OnSetuped callback = null ) {

            _callbacks.Add( "oshimatsu", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupOshimatsuVoicesInternal() );
        }

        public static IEnumerator _SetupOshimatsuVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var len = VoiceKey.selectCharacterKeys[types[i]].Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.selectCharacterKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.selectCharacterKeys[types[i]][j], false, AudioType.MPEG ));
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;
            isLoaded = false;

            _VoiceKeys( );
            _NotifySetuped( "oshimatsu" );
            yield return null;
        }

        /// <summary>
        /// Loads each listed character's full set of individual voices, skipping characters already
        /// cached; the tap method later plays from the same key sets.
        /// </summary>
        public static void SetupOshimatsuIndividualVoices( int[] characterIds, OnSetuped callback = null ) {

            _callbacks.Add( "oshimatsu_individual", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupOshimatsuIndividualVoicesInternal(characterIds) );
        }

        /// <summary>
        /// Walks the requested ids in order and builds one batch load. An id found in the cache is
        /// skipped, including a repeat later in the same array, because each new id is added to the
        /// cache as soon as its loads are queued, before the batch finishes.
        /// </summary>
        public static IEnumerator _SetupOshimatsuIndividualVoicesInternal( int[] characterIds ) {

            var infos = new List<QUALARO_LoadAudioInfo>( );
            var len1 = characterIds.Length;
            for( int i = 0; i < len1; i++ ) {

                var exists = false;
                foreach( int id in _validVoiceCharaIds ) {
                    if( id == characterIds[i] ) {
                        exists = true;
                        break;
                    }
                }
                if( exists )
                {
                    continue;
                }

                // Eviction happens before the new id is added, so the cache holds at most 31 ids:
                // at 31 the oldest is removed and its clips unloaded, giving 30, then the new id
                // makes 31 again. At exactly 30 nothing is evicted.
                if( _validVoiceCharaIds.Count > 30 ) {
                    var removeCharaMst = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(_validVoiceCharaIds[0]);
                    RemoveVoices(removeCharaMst.voiceKeyIndividualAll);
                    _validVoiceCharaIds.RemoveAt(0);
                }

                var characterId = characterIds[i];
                var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(characterId);
                var oshimatsuType = (OsomatsuType)oshimatsu.type;
                var dirPath = "server_assets/4ZuD/" + ((int)oshimatsuType) + "/";
                var keys = oshimatsu.voiceKeyIndividualAll;
                var len2 = keys.Length;
                for( int j = 0; j < len2; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( keys[j], CHANNEL_VOICE, dirPath + keys[j], false, AudioType.MPEG ));
                }
                _validVoiceCharaIds.Add(characterId);
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;
            isLoaded = false;

            _VoiceKeys( );

            Debug.Log("セットアップ終了!! "+Time.realtimeSinceStartup);
            _NotifySetuped( "oshimatsu_individual" );
            yield return null;
        }

        /// <summary>
        /// Plays one of the character's individual voices at random; these clips are the ones
        /// loaded by the individual setup for that id.
        /// </summary>
        public static void PlayVoiceForTapCharacter( int characterId ) {

            var oshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(characterId);
            var keys = oshimatsu.voiceKeyIndividualAll;
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );

        }

        /// <summary>
        /// The key array is copied into a list before picking; the random pick then works the same
        /// as in the other play methods.
        /// </summary>
        public static void PlayVoiceForSelectCharacter( int characterId ) {

            var keys = new List<string>(VoiceKey.selectCharacterKeys[(OsomatsuType)OsomatsuData.GetType(characterId)]);
            var randomIndex = UnityEngine.Random.Range( 0, keys.Count );
            PlayVoice( keys[randomIndex], null );

        }

        /// <summary>
        /// Queues login bonus voices for every type, matching the random type used by the play
        /// method.
        /// </summary>
        public static void SetupLoginbonusVoices( OnSetuped callback = null ) {

            _callbacks.Add( "loginbonus", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupLoginbonusVoicesInternal() );
        }

        public static IEnumerator _SetupLoginbonusVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var len = VoiceKey.loginbonusKeys[types[i]].Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.loginbonusKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.loginbonusKeys[types[i]][j], false, AudioType.MPEG ));
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "loginbonus" );
            yield return null;
        }

        public static void PlayVoiceForLoginbonus() {

            var keys = VoiceKey.loginbonusKeys[randomType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        public static void SetupLeaveVoices( OnSetuped callback = null ) {

            _callbacks.Add( "leave", callback );
            SingletonMonoBehaviour<AppDirector>.Instance.StartCoroutine( _SetupLeaveVoicesInternal() );
        }

        /// <summary>
        /// Unlike every other setup here, the fourth load argument is true for these clips.
        /// </summary>
        public static IEnumerator _SetupLeaveVoicesInternal() {

            var types = OsomatsuRepositories.GetTypes();
            var infos = new List<QUALARO_LoadAudioInfo>( );
            for( int i = 0, l = types.Count; i < l; i++ ) {
                var dirPath = "server_assets/4ZuD/" + ((int)types[i]) + "/";
                var len = VoiceKey.leaveKeys[types[i]].Length;
                for( int j = 0; j < len; j++ ) {
                    infos.Add ( new QUALARO_LoadAudioInfo( VoiceKey.leaveKeys[types[i]][j], CHANNEL_VOICE, dirPath + VoiceKey.leaveKeys[types[i]][j], true, AudioType.MPEG ));
                }
            }
            var isLoaded = false;
            QUALARO_AudioEngine.AddAudioWithFileAsync( infos, delegate(QUALARO_AudioEventType eventType, QUALARO_AudioEventTarget target){
                isLoaded = true;
            });
            while( !isLoaded ) yield return null;

            _VoiceKeys( );
            _NotifySetuped( "leave" );
            yield return null;
        }

        /// <summary>
        /// Returns without playing, and without any callback, while the plugin manager reports its
        /// web activity as shown.
        /// </summary>
        public static void PlayVoiceForLeave() {

            if (Singleton<PluginManager>.Instance.IsShowWebActivity())
            {
                return;
            }

            var keys = VoiceKey.leaveKeys[randomType];
            var randomIndex = UnityEngine.Random.Range( 0, keys.Length );
            PlayVoice( keys[randomIndex], null );
        }

        /// <summary>
        /// Unloads each listed key from the voice channel one by one; it is used both for cache
        /// eviction and for clearing the whole channel.
        /// </summary>
        public static void RemoveVoices( string[] keys ) {

            var s = 0;
            var len = 0;
            len = keys.Length;
            for( s = 0; s < len; s++ ) {
                QUALARO_AudioEngine.RemoveAudio( CHANNEL_VOICE, keys[s], false, true );
            }
        }

        /// <summary>
        /// Unloads every key currently on the voice channel, if it exists, then empties the
        /// individual-voice cache and sets its capacity to zero to drop the backing array, so the
        /// next individual setup reloads every requested character.
        /// </summary>
        public static void RemoveVoiceAll() {

            var channel = QUALARO_AudioEngine.GetChannel( CHANNEL_VOICE );
            if( channel != null ) {
                RemoveVoices( channel.keys );
            }
            if( _validVoiceCharaIds != null ) {
                _validVoiceCharaIds.Clear();
                _validVoiceCharaIds.Capacity = 0;
            }
        }

        static void _VoiceKeys( ) {
        }
    }
}

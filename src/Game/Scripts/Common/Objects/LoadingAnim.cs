/*
 * Plays one of several loading animations that sit as child MovieClipBehaviours. Start gathers
 * them and hides them all, and SetUp shows the one whose object name matches the chosen Type and
 * stores it as target. Later calls drive target's timeline by frame labels. Callers poll the check
 * methods to learn when a label has been reached. Every method is a no-op without a target, and
 * every check then returns true, so a polling loop ends instead of waiting forever.
 */
using LitJson;

using Framework.Base;

namespace Game.Scripts.Common.Objects
{
    public class LoadingAnim : MonoBehaviourBase
    {
        public enum Type
        {
            Connect,
            Load,
            Load01,
            Load02,
        }

        MovieClipBehaviour[] movies;
        MovieClipBehaviour target;
        /// <summary>
        /// Indexed by the Type ordinal, so the order must match the enum: Connect to
        /// "LoadingConnect", Load to "LoadingAnim", Load01 to "LoadingAnim_Face", Load02 to
        /// "LoadingAnim_Dance".
        /// </summary>
        string[] typeName = new string[]
        {
            "LoadingConnect",
            "LoadingAnim",
            "LoadingAnim_Face",
            "LoadingAnim_Dance"
        };

        public override void Start()
        {
            base.Start();
            // GetComponentsInChildren without includeInactive finds only active children, so clips
            // must be active when Start runs. SetUp depends on this array and throws if it runs
            // before Start.
            movies = GetComponentsInChildren<MovieClipBehaviour>();
            foreach (MovieClipBehaviour mc in movies)
            {
                mc.gameObject.SetActive(false);
            }
        }

        public void SetUp(Type type)
        {
            foreach (MovieClipBehaviour mc in movies)
            {
                // If no child has the chosen name, every clip is hidden and target keeps its
                // earlier, now hidden, clip.
                if (mc.gameObject.name == typeName[(int)type])
                {
                    target = mc;
                    target.gameObject.SetActive(true);
                }
                else
                {
                    mc.gameObject.SetActive(false);
                }
            }
        }

        public void Stop()
        {
            if (target)
            {
                target.movieClip.stop();
            }
        }

        public void ConnectStart()
        {
            if (target)
            {
                // Going to frame 1 first restarts the timeline, so the "ConnectStart" label plays
                // from a known state.
                target.movieClip.gotoAndStop(1);
                target.movieClip.gotoAndPlay("ConnectStart");
            }
        }
        public void ConnectEnd()
        {
            if (target)
            {
                target.movieClip.gotoAndPlay("ConnectClear");
            }
        }

        public void LoadOKStart()
        {
            if (target)
            {
                target.movieClip.gotoAndPlay(1);
            }
        }

        public void NomalLoadSart()
        {
            if (target)
            {
                target.movieClip.gotoAndPlay("NomalLoadSart");
            }
        }

        public void NomalLoadEnd()
        {
            if (target)
            {
                target.movieClip.gotoAndPlay("NomalLoadEnd");
            }
        }

        public void LoadClear()
        {
            if (target)
            {
                target.movieClip.gotoAndPlay("LoadClear");
            }
        }

        public bool LoadOk()
        {
            // A null target counts as finished, the same as in the other check methods.
            if (target == null)
            {
                return true;
            }
            else if (target.movieClip.currentLabel == "LoadOK")
            {
                return true;
            }
            return false;
        }
		
		public bool checkNormalStart()
		{
			if (target == null)
			{
				return true;
			}
			else if (target.movieClip.currentLabel == "NomalLoadSart")
			{
				return true;
			}
			return false;
		}

        public bool checkLoadEffectEnd()
        {
            if (target == null)
            {
                return true;
            }
            else if (target.movieClip.currentLabel == "LoadEffectEnd")
            {
                return true;
            }
            return false;
        }

        public bool checkNomalLoadEndNotstop()
        {
            if (target == null)
            {
                return true;
            }
            else if(target.movieClip.currentLabel == "NomalLoadEnd")
            {
                return true;
            }
            return false;
        }

        public bool checkNomalLoadEnd()
        {
            if (target == null)
            {
                return true;
            }
            else if (target.movieClip.currentLabel == "NomalLoadEnd")
            {
				// This check and checkLoadEnd also stop the clip when the label is reached.
				// checkNomalLoadEndNotstop tests the same label but lets the clip keep playing.
				target.movieClip.stop();
                return true;
            }
            return false;
        }

        public bool checkLoadEnd()
        {
            if (target == null)
            {
                return true;
            }
            else if (target.movieClip.currentLabel == "LoadEnd")
            {
				target.movieClip.stop();
				return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when no target has been set up.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (target)
                {
                    return target.movieClip.isPlaying;
                }
                return false;
            }
        }
    }
}

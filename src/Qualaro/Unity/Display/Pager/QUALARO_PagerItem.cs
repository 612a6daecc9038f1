/*
 * Shows one of two sprite objects to mark an indicator dot as selected or not; either sprite may
 * be left unset and is then skipped.
 */
using UnityEngine;

namespace Qualaro.Unity.Display.Pager
{
    public class QUALARO_PagerItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject sprDisabled;

        [SerializeField]
        private GameObject sprEnabled;

        public void SetEnabled(bool flag)
        {
            if (sprDisabled != null)
            {
                // The two objects are always set to opposite states, so only one is visible.
                sprDisabled.SetActive(!flag);
            }
            if (sprEnabled != null)
            {
                sprEnabled.SetActive(flag);
            }
        }
    }
}

/*
 * Pairs a key with a bundle path, both fixed at construction, and keeps a list of file keys for
 * that group.
 */
using System.Collections.Generic;

namespace Qualaro.Unity.Media
{
	public class QUALARO_AudioBundleGroup
    {
        private string _key = string.Empty;
        
        private string _bundlePath = string.Empty;

        private List<string> _fileKeys = new List<string>();

        public QUALARO_AudioBundleGroup(string key, string bundlePath)
        {
            this._key = key;
            this._bundlePath = bundlePath;
        }

        public string key
        {
            get
            {
                return this._key;
            }
        }

        public string bundlePath
        {
            get
            {
                return this._bundlePath;
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so callers add file keys to the group
        /// through it.
        /// </summary>
        public List<string> fileKeys
        {
            get
            {
                return this._fileKeys;
            }
        }
    }
}

// Stand-in for UniSWF's MovieClipBehaviour: the script that holds a clip on a GameObject and plays it each frame.
// Nothing is drawn; setUri only remembers the SWF on the clip (swfUri, "" until set). The clip bears its object's name
// when the script wakes (a copy's "...(Clone)", before the code renames it), which keys its placeholder timeline
// (timelines.txt).
using pumpkin.display;
using UnityEngine;

public class MovieClipBehaviour : MonoBehaviour
{
	MovieClip _movieClip;

	public MovieClip movieClip { get { return _movieClip ?? (_movieClip = new MovieClip { name = name }); } }

	void Awake() { _movieClip = movieClip; }

	public void setUri(string uri) { movieClip.swfUri = uri; }

	public virtual void Update()
	{
		_movieClip?.Advance();
	}
}

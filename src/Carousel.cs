using System;
using UnityEngine;

/// <summary>
/// Carousel of the bonus character preview: a click on it ends it and runs
/// CarouselCompleteCallback.
/// </summary>
public class Carousel : MonoBehaviour
{
	public Action CarouselCompleteCallback;

	void OnClick()
	{
		if (CarouselCompleteCallback != null)
		{
			CarouselCompleteCallback();
		}
	}
}

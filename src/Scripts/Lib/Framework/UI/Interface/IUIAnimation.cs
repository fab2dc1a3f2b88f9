/*
 * The appear animation is returned as an enumerator, and the disappear animation reports its end
 * through a Callback.
 */
using UnityEngine;
using System.Collections;

namespace UnityFramework
{
	public interface IUIAnimation
	{
		IEnumerator AppearAnimation();

		void DisappearAnimation(Callback finishAction);
	}
}

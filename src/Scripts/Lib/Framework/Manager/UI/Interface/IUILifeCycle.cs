/*
 * Six parameterless lifecycle hooks that a UI object implements, none returning a value.
 */
using UnityEngine;

namespace UnityFramework
{
	public interface IUILifeCycle
	{
		void OnCreate();
		void OnDestroy();
		void OnVisible();
		void OnStop();
		void OnResume();
		void OnPause();
	}
}

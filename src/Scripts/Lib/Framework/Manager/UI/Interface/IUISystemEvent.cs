/*
 * A single hook that a UI object implements to handle a back press.
 */
using UnityEngine;

namespace UnityFramework
{
	public interface IUISystemEvent
	{
		void OnBackPressed();
	}
}

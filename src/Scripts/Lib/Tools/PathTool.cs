/*
 * A class that holds only an empty parameterless constructor.
 */
using UnityEngine;

namespace UnityFramework
{
	public class PathTool
	{
		public PathTool()
		{
		}
	}
}

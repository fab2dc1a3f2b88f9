/*
 * A log output receives each LogData entry through Log and is ended through Close.
 */
using UnityEngine;
using ULog;

namespace UnityFramework
{
	public interface ILogOutput
	{
		void Log(LogData logData);

		void Close();
	}
}

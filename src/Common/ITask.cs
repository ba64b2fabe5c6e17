/*
 * Work that can be started and stopped, with a priority and callbacks taking a T.
 */
using System;

namespace Elravan.Common
{
	public interface ITask<T>
	{
		int Priority { get; }
		Action<T> Complete { get; set; }
		Action<T> Error { get; set; }

		void Start();

		void Stop();
	}
}

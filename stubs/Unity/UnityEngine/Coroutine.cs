// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds and WaitForEndOfFrame: what a coroutine may wait on.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
		internal Coroutine waiter;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}
}

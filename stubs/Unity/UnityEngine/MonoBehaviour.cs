// Stand-in for UnityEngine.MonoBehaviour: script component with coroutines and Invoke, run by the Player loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (go == null ? "" : go.name) + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine };
			Player.coroutines.Add(co);
			Player.Step(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Player.Method(GetType(), methodName, value != null);
			Coroutine co = m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null));
			if (co != null)
				co.method = methodName;
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Player.coroutines)
				if (co.owner == this && co.routine == routine)
					co.done = true;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Player.coroutines)
				if (co.owner == this && co.method == methodName)
					co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Player.coroutines)
				if (co.owner == this)
					co.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		/// <summary>
		/// Unlike Unity, which throws when repeatRate is 0.00001 or less, this stub accepts any
		/// rate, and Invoke comes through here with a rate of 0.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.invokes.Add(new Player.Call(this, methodName, Time.now + time, repeatRate));
		}

		public void CancelInvoke()
		{
			Player.invokes.RemoveAll(c => c.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Player.invokes.RemoveAll(c => c.owner == this && c.method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Player.invokes.Exists(c => c.owner == this && c.method == methodName);
		}
	}
}

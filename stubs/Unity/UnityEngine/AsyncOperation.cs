// Stand-in for UnityEngine.AsyncOperation: a scene load the Player finishes on a later frame.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal int scene;
		internal bool done, additive;
		internal float loaded;

		public bool allowSceneActivation = true;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return loaded; }
		}
	}
}

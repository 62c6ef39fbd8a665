// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				if (Player.holding > 0 || go == null || !go.activeInHierarchy)
					return;
				if (value)
					Player.Wake(this);
				else if (live)
				{
					live = false;
					Player.Send(this, "OnDisable", null);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return live; }
		}
	}
}

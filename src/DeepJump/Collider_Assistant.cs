using UnityEngine;

namespace DeepJump
{
	/// <summary>
	/// Passes its own trigger contacts on to whoever listens, so a parent can tell its colliders
	/// apart.
	/// </summary>
	public class Collider_Assistant : MonoBehaviour 
	{

		#region Variables
		public	delegate	void	TrigDel(Collider _coll);
		public	event		TrigDel	OnTrigEnter;
		#endregion

		#region EventHandlers
		private void OnTriggerEnter(Collider _coll)
		{
			if(OnTrigEnter != null) OnTrigEnter(_coll);
		}
		#endregion

		#region PublicMethods
		public void Enable_Collider(bool _b)
		{
			GetComponent<Collider>().enabled = _b;
		}
		#endregion

	}
}

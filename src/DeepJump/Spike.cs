/*
 * Grows the spike from flat to full height when it spawns and enables its collider 0.3 s after
 * Start. Set_RotationOffset turns it about Y by a whole number of Game_Controller angle units.
 */
using UnityEngine;
using DG.Tweening;

namespace DeepJump
{
	public class Spike : MonoBehaviour 	, IRemovable
	{

		#region Variables
							float	rotOffset;
		#endregion

		#region BasicMonobehavior
		private	void Start()
		{
			transform.localScale = new Vector3(1,0,1);
			transform.DOScaleY(1, 			0.3f).SetEase(Ease.OutBack).SetDelay(.1f);
			// The collider is switched on while the grow tween (0.1 s delay plus 0.3 s) is still
			// finishing.
			Invoke("Activate", 0.3f);
		}
		#endregion

		#region EventHandlers

		#endregion

		#region PublicMethods

		private	void Activate()
		{
			GetComponent<Collider>().enabled = true;
		}

		public	void	Set_RotationOffset(int _step)
		{
			rotOffset = _step * Game_Controller.angleUnit;
			// Rotation is reset first so repeated calls do not add up; step 2 gives -2 ×
			// angleUnit.
			transform.localEulerAngles = Vector3.zero;
			transform.localEulerAngles -= new Vector3(0, rotOffset, 0);
		}

		public void Remove()
		{
			
		}
		#endregion

		#region PrivateMethods

		#endregion

		
	}
}

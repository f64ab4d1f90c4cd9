/*
 * Plays once, when any trigger collider enters the button: it unlocks the parent Floor, presses
 * the button down and gives sound and vibration feedback. It then tweens the lock open and, only
 * when that tween completes, shows a particle burst.
 */
using UnityEngine;
using DG.Tweening;

namespace DeepJump
{
	public class LockButton : MonoBehaviour 
	{

		#region Variables
		[SerializeField]	private Transform	trButton;
		[SerializeField]	private Transform	trLock;
		[SerializeField]	private ParticleSystem	psBreak;
		#endregion

		#region BasicMonobehavior

		#endregion

		#region EventHandlers
		private void OnTriggerEnter(Collider _coll)
		{
			Audio_Manager.instance.Play(6 , 0.3f);
			// The collider is disabled first, so later entries cannot unlock again or replay the
			// effects.
			GetComponent<Collider>().enabled = false;
			GetComponentInParent<Floor>().Unlock();
			trButton.Find("Up").DOLocalMoveY(-0.015f ,  0.2f);
			trButton.Find("arrow").gameObject.SetActive(false);
			Vibro_Controller.instance.Vibrate_Medium();
			ParticleSystem.MainModule _psMain = psBreak.main;
			// The burst is tinted with the active spike main colour before the tween starts.
			_psMain.startColor = Color_Controller.instance.Get_ActiveData().colorsSpike.colorMain;
			trLock.Find("content").DOLocalMoveY(.08f, .3f).SetEase(Ease.OutQuart).OnComplete(()=>{
				psBreak.Play();
				trLock.GetChild(1).gameObject.SetActive(false);
				Audio_Manager.instance.Play(9 , 1f);
			});
		}
		#endregion

		#region PublicMethods

		#endregion

		#region PrivateMethods

		#endregion

		
	}
}

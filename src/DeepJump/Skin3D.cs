/*
 * One ball skin. On enable it caches its mesh, shadow projector, trail and particle parts.
 * FixedUpdate scales the shadow with height, and LateUpdate drives trail particle speed and
 * lifetime from velocityTrail. Player sets that value on each rotation input, and a DOTween ease
 * returns it to 0 over 0.5 s. Blow hides the ball and plays the death effect.
 */
using UnityEngine;
using DG.Tweening;
namespace DeepJump
{
	public class Skin3D : MonoBehaviour 
	{
		[SerializeField]	string	ID;
		#region Variables
		Transform 	trans;

		Transform 	transBall;

		ParticleSystem	psDieFX;
		ParticleSystem	psTrail;

		TrailRenderer	trail;
		Projector		projector;

		float			velocityTrail;

		const	float height = 0.35f;
		#endregion
		#region BasicMonobehavior
		/// <summary>
		/// Runs on every enable, so the children mesh, fx/Die, fx/trail, fx/ShadowProjector and
		/// fx/psTrail must exist.
		/// </summary>
		private void OnEnable()
		{
			trans	 	= transform;

			transBall	= transform.Find("mesh");
			psDieFX		= transform.Find("fx").Find("Die").GetComponent<ParticleSystem>();
			trail 		= transform.Find("fx").Find("trail").GetComponent<TrailRenderer>();
			projector 	= transform.Find("fx").Find("ShadowProjector").GetComponent<Projector>();
			psTrail 	= transform.Find("fx").Find("psTrail").GetComponent<ParticleSystem>();
		}

		private void FixedUpdate()
		{
			if(!projector.enabled) return;
			// For example, y 0.175 gives 0.5 and a size of 0.05; Lerp clamps, so y above 0.35
			// gives 0.07.
			float _current = trans.position.y / height;
			projector.orthographicSize = Mathf.Lerp(0.03f , 0.07f , _current);
		}

		private void LateUpdate()
		{
			if( psTrail == null) return;
			ParticleSystem.VelocityOverLifetimeModule _outModule = psTrail.velocityOverLifetime;
			_outModule.speedModifier = new ParticleSystem.MinMaxCurve(-velocityTrail);

			ParticleSystem.MainModule 					_main = psTrail.main;
			// For example, velocity 0.4 gives a lifetime of 0.5 s; the sign is dropped here but
			// kept, negated, in the speed modifier.
			_main.startLifetime = 0.3f + Mathf.Abs(velocityTrail/2);
		}
		#endregion
		#region EventHandlers

		#endregion
		#region PublicMethods
		public void UpdateBallRotation(float delta)
		{
			transBall.Rotate(0, 0, delta, Space.World);
		}

		public void UpdateTrailVelocity(float delta)
		{
			velocityTrail = delta;

			// The earlier ease is killed, so it cannot overwrite the new velocity.
			DOTween.Kill(this);
			DOTween.To(()=> velocityTrail, x=> velocityTrail = x, 0.0f, 0.5f).SetTarget(this);
		}

		public void Blow()
		{
			transBall.gameObject.SetActive(false);
			trail.enabled = false;
			projector.enabled = false;
			psDieFX.Play();
			psTrail.Stop();
		}

		public	Skin		GetSkinData()
		{
			// The skin is looked up by the serialized ID, not by the ball's position in any list.
			return Skin_Controller.instance.Get_Skin(ID);
		}

		public	Vector3	GetPos()
		{
			return trans.position;
		}
		#endregion
		#region PrivateMethods

		#endregion
		
	}
}

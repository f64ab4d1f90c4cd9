/*
 * Drives the player ball. Update lifts it along a curve while jump is set, and three child trigger
 * helpers route contacts into a landing handler, a death handler and a pickup handler. The landing
 * handler grades each touchdown on the active floor as a miss, a hit or a perfect. It updates
 * score and combo through Game_Controller and fires effects for every ball in skins3D. It then
 * either enters auto-down, stopping the bounce and locking input, or restarts the jump behind a
 * 0.3 s trigger cooldown. Reset, StartJump, StopJumpForce and Die share the jump and animation
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace DeepJump
{
	public class Player : MonoBehaviour
	{

		#region Variables
		public	static	Player	instance;

		[SerializeField]				AnimationCurve	curveJumpOUT;
										/// <summary>
										/// Cleared for 0.3 s by IE_TriggerCoolDown after a miss;
										/// while it is false, no landing can succeed.
										/// </summary>
										bool	triggerReady;

										bool	jump;
										bool	willStop;
										/// <summary>
										/// Set when a successful landing finds another Water tile
										/// just below. It changes combo and sound handling and is
										/// cleared by the next miss.
										/// </summary>
										bool	autoDown;

										float	timerJump;
										float	timeJumpMax;

										LayerMask	lmTile;

										Transform 	trans;
										Transform 	trSkin;
										Transform 	trColl;

										Animation 			animSkin;
										Collider_Assistant	collAssistDown;
										Collider_Assistant	collAssistBody;
										Collider_Assistant	collAssistZone;

										List<Skin3D> 		skins3D;

										static Action hc;
		#endregion
		#region BasicMonobehavior
		void Awake()
		{
			instance = this;
			// Bit mask holding only the Water layer, used by the short raycast under the collider.
			lmTile = 1<<LayerMask.NameToLayer("Water");

			trans 	= transform;

			trSkin 	= trans.Find("Skins");
			trColl 	= trans.Find("Coll");

			animSkin = trSkin.GetComponent<Animation>();

			collAssistDown = trColl.Find("collDown").GetComponent<Collider_Assistant>();
			collAssistBody = trColl.Find("collBody").GetComponent<Collider_Assistant>();
			collAssistZone = trColl.Find("collZone").GetComponent<Collider_Assistant>();
			// Awake fails if Coll lacks collDown, collBody or collZone children carrying
			// Collider_Assistant.
			collAssistDown.OnTrigEnter += OnTrigEnterDown;
			collAssistBody.OnTrigEnter += OnTrigEnterBody;
			collAssistZone.OnTrigEnter += OnTrigEnterZone;

			skins3D = new List<Skin3D>();
		}
		[SerializeField]	float	speed 	= 1;
		[SerializeField]	float	height 	= 0.35f;

		private void Update()
		{
			if(!jump) return;
			timerJump += Time.deltaTime;
			// Only Y changes. For example, after 0.5 s at speed 2 the curve is read at 1.0, and Y
			// is that value times height.
			float _curveY = curveJumpOUT.Evaluate(timerJump * speed );
			trans.position = new Vector3(trans.position.x, _curveY * height , trans.position.z);
		}
		#endregion
		#region EventHandlers
		public event PlayerDel OnHitTile;
		public event PlayerDel OnDie;

		private void OnTrigEnterDown(Collider _coll)
		{
			if(skins3D.Count == 1)
			{
				animSkin.Play("ballHit");
			}
			else
			{
				animSkin.Play("ballHit_MultiSkin");
			}
			// Animation speed matches jump speed, so the squash stays in step with the arc.
			animSkin[skins3D.Count == 1 ? "ballHit" : "ballHit_MultiSkin"].speed = speed;
			// Started by name so that StopJumpForce can stop it by the same name.
			StartCoroutine("IE_DoBounce");

			// willStop is raised by StopJumpAtNext and consumed by the first landing after it.
			if(willStop)
			{
				willStop = false;
				StopJumpForce();
			}

			Floor _flTrig = Game_Controller.instance.Get_ActiveFloor();
			bool _success = false;
			bool _perfect = false;

			int _stage = 0;
			int _spawnType = _flTrig.Get_Size();

			// Success needs the cooldown to be over, a Water-layer collider and an unlocked active
			// floor. A Player-tagged collider on that layer makes the landing perfect.
			if(triggerReady && _coll.gameObject.layer == LayerMask.NameToLayer("Water") && !_flTrig.IsLocked())	
			{  
				_success = true;
				if (_coll.CompareTag("Player"))
				{
					Game_Controller.instance.AddScore(2);
					Effect_Controller.instance.DO_TextPerfectFX();

					Effect_Controller.instance.DO_ScoreDoubleFX();

					_perfect = true;
					// The stage is read before IncrementCombo below, so effects use the stage
					// before this hit.
					_stage = Game_Controller.instance.Get_ComboStage();
				}
				
			}

			if(_success && !_perfect) 
			{
				// An ordinary hit resets the combo unless auto-down is active, then adds 1 point.
				if(!autoDown)Game_Controller.instance.ResetCombo();	
				Game_Controller.instance.AddScore(1);
				Effect_Controller.instance.DO_ScoreFX(1);
			}

			if(_success)
			{
				if(autoDown) {
					// For example, combo stage 5 gives 4, then clamps to 3; stage 0 gives -1, then
					// clamps to 0.
					_stage = Game_Controller.instance.Get_ComboStage() -  1;
					_stage = Mathf.Clamp(_stage , 0 , 3);
				}
				Effect_Controller.instance.DO_PlatformFX(_stage);

				if(_perfect)
				{
					foreach(Skin3D _skin in skins3D)
					{
						// Particle count scales with floor size: size 2 gives 12 here and 10 for a
						// plain hit.
						Effect_Controller.instance.DO_PerfectFX(_skin.GetPos() , _stage, _spawnType*6);
					}
					if(!Game_Controller.instance.InPerfect())
					{
					_stage = Mathf.Clamp(_stage , 0 , 3);
					Vibro_Controller.instance.Vibrate_Soft();
					Audio_Manager.instance.PlayCombo(_stage , 1);
					}
					else
					{
						Vibro_Controller.instance.Vibrate_High();
						Audio_Manager.instance.PlayPerfect();
					}
				}
				else
				{
					foreach(Skin3D _skin in skins3D)
					{
						Effect_Controller.instance.DO_HitFX(_skin.GetPos() , _spawnType*5);
					}
					if(!Game_Controller.instance.InPerfect())
					{
						if(autoDown) Audio_Manager.instance.PlayCombo(_stage , 1);
						else Audio_Manager.instance.PlayCombo(0 , 1);
					}
				}
			}
			else
			{
				if(!autoDown) Audio_Manager.instance.Play(0 , 0.5f);
				if(skins3D.Count == 1)
				{
					Effect_Controller.instance.DO_GroundFX();
				}

				foreach(Skin3D _skin in skins3D)
				{
					Effect_Controller.instance.DO_SplashFX(_skin.GetPos() , _skin.GetSkinData());
				}
			}
			
			

			// Incremented only after the effects have fired, and never during auto-down or perfect
			// mode.
			if(_perfect && !autoDown && !Game_Controller.instance.InPerfect()) Game_Controller.instance.IncrementCombo();

			if(!Game_Controller.instance.InPerfect())
			{
				if(_success)
				{
					// A 0.06-long ray cast down from y -0.02 looks for another Water tile directly
					// under the collider; a hit turns the bounce into auto-down.
					RaycastHit[] _hits = Physics.RaycastAll(new Vector3(trColl.position.x , -0.02f , trColl.position.z), Vector3.down, 0.06f, lmTile);
					if(_hits.Length > 0) 
					{
						autoDown = true;
						StopJumpForce();
						Game_Controller.instance.Lock_Input(true);
					}
				}
				else
				{
					// A miss ends auto-down, restarts the jump, starts the cooldown and unlocks
					// input.
					autoDown = false;
					StartJump();
					Reset_CoolDown();
					Game_Controller.instance.Reset_Input();
					Game_Controller.instance.Lock_Input(false);
				}
			}

			// Raised only for successful landings.
			if(_success && OnHitTile != null) OnHitTile();
		}

		private	void OnTrigEnterBody(Collider _coll)
		{
			GameObject _goTrig = _coll.gameObject;

			if(_goTrig.layer == LayerMask.NameToLayer("Obstacle"))
			{
				Die();
			}
		}

		private	void OnTrigEnterZone(Collider _coll)
		{
			GameObject _goTrig = _coll.gameObject;

			if(_goTrig.CompareTag("Player"))
			{
				// Any Player-tagged object entering the zone is expected to carry a Coin; the coin
				// is credited 0.5 s later.
				_goTrig.GetComponent<Coin>().Use(-1);
				Run.After(0.5f, ()=>{
					Game_Controller.instance.AddCoin(1);
					Effect_Controller.instance.DO_CoinUI();
				});
			}
		}
		#endregion
		#region PublicMethods
		public void UpdateSkinRotation(float _delta)
		{
			foreach(Skin3D _skin3D in skins3D)
			{
				_skin3D.UpdateBallRotation(_delta);
				// The trail receives one tenth of the rotation delta.
				_skin3D.UpdateTrailVelocity(_delta/10);
			}
		}

		/// <summary>
		/// Destroys every child of Skins and leaves exactly one ball. The list is cleared at once,
		/// while the Destroy calls finish at the end of the frame.
		/// </summary>
		public void UpdateSkin(Skin _skin)
		{
			foreach(Transform _tr in trSkin)
				Destroy(_tr.gameObject);
			skins3D.Clear();

			GameObject _pref = _skin.pref_Ball;

			GameObject _goBall = Instantiate(_pref);
			_goBall.transform.parent = trSkin;
			_goBall.transform.localScale = Vector3.one;
			_goBall.transform.localPosition = Vector3.zero;

			skins3D.Add(_goBall.GetComponent<Skin3D>());			
		}

		public	void	StopJumpForce()
		{
			jump = false;
			animSkin.enabled = false;
			// Snaps to the same fixed rest point that Reset uses.
			trans.position = new Vector3(0, 0 , -.34f);
			StopCoroutine("IE_DoBounce");
		}

		public	void	StopJumpAtNext()
		{
			// The 0.2 s delay means a landing inside that window does not stop the jump.
			Run.After(0.2f , ()=>{
				willStop = true;
			});
		}

		public	void	StartJump()
		{
			jump = true;
			animSkin.enabled = true;
			timerJump = 0;
		}

		public	void	Die()
		{
			jump = false;
			animSkin.enabled = false;
			trColl.gameObject.SetActive(false);
			foreach(Skin3D _skin in skins3D)
			{
				_skin.Blow();
			}
			if(OnDie != null) OnDie();
			Vibro_Controller.instance.Vibrate_Medium();
			Audio_Manager.instance.Play(7, 1);
		}

		/// <summary>
		/// Prepares a new run by re-enabling the colliders, unparenting, and restoring position,
		/// rotation and scale.
		/// </summary>
		public	void	Reset()
		{
			triggerReady = true;
			timerJump = 0;

			jump = true;
			animSkin.enabled = true;
			trColl.gameObject.SetActive(true);
			trColl.localPosition = Vector3.zero;

			trans.parent = null;
			trans.position = new Vector3(0, 0 , -.34f);
			trans.eulerAngles = Vector3.zero;
			trans.localScale = Vector3.one;
		}

		public	bool	IsAutoDown()	{	return autoDown;}

		public	List<GameObject> 	GetSkinsGO()
		{
			// A new list is built on every call, so callers may keep or change it freely.
			List<GameObject> _goList = new List<GameObject>();
			for(int i = 0; i < skins3D.Count; i++)
			{
				_goList.Add(skins3D[i].gameObject);
			}
			return _goList;
		}
		#endregion

		#region PrivateMethods
		void Reset_CoolDown()
		{
			// Stopping first restarts the 0.3 s window instead of running two overlapping timers.
			StopCoroutine("IE_TriggerCoolDown");
			StartCoroutine("IE_TriggerCoolDown");
		}

		private	IEnumerator	IE_TriggerCoolDown()
		{
			triggerReady = false;
			yield return new WaitForSeconds(0.3f);
			triggerReady = true;
		}

		private	IEnumerator	IE_DoBounce()
		{
			// The delay shrinks with speed: at speed 2 it is 0.25 s.
			yield return new WaitForSeconds(0.5f/speed);
			animSkin.Play("ballBounce");
			animSkin["ballBounce"].speed = speed;
		}

		#endregion

		#region DevelopMethod
		/// <summary>
		/// Keeps ball 0 and replaces any second ball with a new copy of the current skin. It then
		/// places the two balls at x ±0.24, with the collider under the left one. skins3D must
		/// already hold one ball.
		/// </summary>
		public	void		InitDoubleSkin()
		{
			int _skinIndex = Skin_Controller.instance.Get_CurrentSkinIndex();
			Skin _skin = Skin_Controller.instance.Get_Skin(_skinIndex);
			
			if(skins3D.Count > 1)
			{
				Destroy(skins3D[1].gameObject);
				skins3D.RemoveAt(1);
			}	

			GameObject _pref 	= _skin.pref_Ball;
			GameObject _goBall	= Instantiate(_pref);
			_goBall.transform.parent 	= trSkin;
			_goBall.transform.localScale = Vector3.one;

			skins3D.Add(_goBall.GetComponent<Skin3D>());

			trColl.transform.localPosition = new Vector3(-.24f , 0 , .1f);
			skins3D[0].gameObject.SetActive(true);
			skins3D[0].transform.localPosition = new Vector3(-.24f , 0 , .1f);
			skins3D[1].transform.localPosition = new Vector3(.24f , 0 , .1f);
		}

		public	void		RemoveSkin(int _index)
		{
			// Only the list entry is removed; its GameObject stays in the scene.
			skins3D.RemoveAt(_index);
		}
		#endregion
	}
}

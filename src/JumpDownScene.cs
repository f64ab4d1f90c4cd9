/*
 * Plays the transition into the next level. Init resets the scene, spawns a tube cover and enables
 * this component. Update waits until the player drops to y 0.01 or lower, then runs Process once.
 * The coroutine copies the player's balls into two slots, plays an animation and tweens camera,
 * skins and background down over 0.7 s. It then resets them, starts a bonus or normal level
 * through Game_Controller and bursts the tube cover apart with physics forces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DeepJump;
public class JumpDownScene : MonoBehaviour {

	public static JumpDownScene instance;

	#region Variables
	[SerializeField]	Transform		trPlayer;
	[SerializeField]	Transform		trCamera;
	[SerializeField]	Transform		trBack1;
	[SerializeField]	Transform		trBack2;
	[SerializeField]	Animation		anim;

	[SerializeField]	Transform		trSkins;

	[SerializeField]	AnimationCurve	curveFall;

	[SerializeField]	GameObject		prefTubeCover;

	Transform	trTubeCover;
	#endregion
	#region BasicMonobehavior
	void Start()
	{
		instance = this;
		// Stays disabled until Init, so Update cannot fire early.
		enabled = false;
	}

	void Update()
	{
		if(trPlayer.position.y <= 0.01f)
		{
			Process();
			// Disabled straight away, so Process starts once per Init.
			enabled = false;
		}
	}
	#endregion
	#region EventHandlers

	#endregion
	#region PublicMethods

	private	IEnumerator	IE_Process()
	{
		DeepJump.Effect_Controller.instance.Stop_FinishFX();

		GameObject[] _goArray = DeepJump.Player.instance.GetSkinsGO().ToArray();

		if(_goArray.Length == 1)
		{
			// The original is hidden while its copy animates; a single ball goes to the left slot
			// when its x is negative and to the right slot otherwise.
			GameObject _go = Instantiate(_goArray[0]);
			_goArray[0].SetActive(false);
			if(_go.transform.position.x < 0) _go.transform.parent = trSkins.GetChild(0);
			else _go.transform.parent = trSkins.GetChild(1);
			_go.transform.localPosition = Vector3.zero;
		}
		else if(_goArray.Length == 2)
		{
			GameObject _go1 = Instantiate(_goArray[0]);
			GameObject _go2 = Instantiate(_goArray[1]);
			_goArray[0].SetActive(false);
			_goArray[1].SetActive(false);
			_go1.transform.parent = trSkins.GetChild(0);
			_go2.transform.parent = trSkins.GetChild(1);
			_go1.transform.localPosition = Vector3.zero;
			_go2.transform.localPosition = Vector3.zero;
		}	

		trBack1.gameObject.SetActive(false);
		trBack2.gameObject.SetActive(true);

		if(_goArray.Length == 1)
		{
			// The animation is chosen by the same side test, done on the original ball.
			if(_goArray[0].transform.position.x < 0)
				anim.Play("jumpDown1");
			else 
				anim.Play("jumpDown2");
		}
		else anim.Play("jumpDownDouble");

		yield return new WaitForSeconds(0.667f);

		float _duration	= 0.7f;
		trCamera	.DOMoveY(-5f , _duration).SetEase(curveFall);
		trSkins		.DOMoveY(-5f , _duration).SetEase(curveFall);
		trBack2		.DOLocalMoveY(58.9f , _duration).SetEase(curveFall);

		if(_goArray.Length == 1)
		{
			trSkins.GetChild(0)	.DOLocalMove(new Vector3(0f, 0.0485f, 0) , _duration).SetEase(curveFall);
			trSkins.GetChild(1)	.DOLocalMove(new Vector3(0f, 0.0485f, 0) , _duration).SetEase(curveFall);
		}
		else
		{
			trSkins.GetChild(0)	.DOLocalMove(new Vector3(-.24f, 0.0485f, .1f) , _duration).SetEase(curveFall);
			trSkins.GetChild(1)	.DOLocalMove(new Vector3(.24f, 0.0485f, .1f) , _duration).SetEase(curveFall);
		}
		yield return new WaitForSeconds(_duration);
		// The camera tween is stopped before the camera snaps back to the origin.
		trCamera.DOKill();
		trCamera.position 	= Vector3.zero;
		trTubeCover.position = Vector3.zero;
		trBack1.gameObject.SetActive(true);
		trBack2.gameObject.SetActive(false);

		// Removes the copies placed in each slot, if any were created.
		if(trSkins.GetChild(0).childCount != 0)	Destroy(trSkins.GetChild(0).GetChild(0).gameObject);
		if(trSkins.GetChild(1).childCount != 0)	Destroy(trSkins.GetChild(1).GetChild(0).gameObject);

		if(Game_Controller.instance.prepareForBonusLvl)
		{
			Game_Controller.instance.InitBonus();
		}
		else
		{
			Game_Controller.instance.Init(false);
			UI_Controller.instance.ShowMain(true);
		}
		// Input is unlocked before the tube-cover burst starts.
		Game_Controller.instance.Lock_Input(false);
		trTubeCover.Find("inside").gameObject.SetActive(false);
		trTubeCover.Find("top1").gameObject.SetActive(false);
		trTubeCover.Find("top2").gameObject.SetActive(false);

		Transform _trParts = trTubeCover.Find("parts");
		Audio_Manager.instance.Play(7 , 1);
		// The parts object needs at least 32 children. Children i and i+16 are pushed apart along
		// X, one pair every 0.04 s, so the burst takes about 0.64 s.
		for(int i = 0 ; i < 16; i++)
		{
			float _force = 200;
			Rigidbody _rb1 = _trParts.GetChild(i)	.GetComponent<Rigidbody>();
			Rigidbody _rb2 = _trParts.GetChild(i + 16)	.GetComponent<Rigidbody>();

			_rb1.isKinematic = false;
			_rb1.AddForce(Vector3.right * _force);
			_rb2.isKinematic = false;
			_rb2.AddForce(-Vector3.right * _force);
			Vibro_Controller.instance.Vibrate_Medium();
			yield return new WaitForSeconds(.04f);
		}
		// The cover is destroyed one second after the last push.
		Destroy(trTubeCover.gameObject , 1);
	}

	public	void	Init()
	{
		enabled = true;
		trBack1.gameObject.SetActive(true);
		trBack2.gameObject.SetActive(false);

		trCamera.position = Vector3.zero;

		// trTubeCover is assigned only here, so Process depends on Init having run first.
		trTubeCover = Instantiate(prefTubeCover).transform;
		trTubeCover.parent = transform;
		trTubeCover.localPosition = new Vector3(0 , -5 , 0);

		trSkins.localPosition = new Vector3(0 , 0 , -.34f);
		trBack2.position = trBack1.position;

		// Slots go back to ±0.24, the same offsets Player uses for double skins.
		trSkins.GetChild(0).localPosition = new Vector3(-.24f, 0.0485f, .1f);
		trSkins.GetChild(1).localPosition = new Vector3(.24f, 0.0485f, .1f);
	}

	public	void	Process()
	{
		StartCoroutine(IE_Process());
	}

	public	void	Hide()
	{
		
	}
	#endregion
	#region PrivateMethods

	#endregion
}

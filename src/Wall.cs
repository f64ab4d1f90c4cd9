/*
 * Grows the wall in from flat and moves it each frame on a circle of radius around its parent's
 * origin, at y 0. The angle advances by direction per frame, so -1 reverses the orbit. Init sets
 * speed and start offset.
 */
using UnityEngine;
using DG.Tweening;

public class Wall : MonoBehaviour, IRemovable {

	#region Variables
	[SerializeField]	private float	radius;
	[SerializeField]	private float	angularSpeed;
	[SerializeField]	private int		direction = 1;

						private float	angle;
						private float	angleStart;
	#endregion

	#region BasicMonobehavior
	void Start()
	{
		transform.localScale = new Vector3(1,0,1);
		transform.DOScaleY(1, 			0.3f).SetEase(Ease.OutBack).SetDelay(.1f);
	}

	private void Update()
	{
		float _x =  Vector3.zero.x + radius * Mathf.Sin ((angle*angularSpeed + angleStart) * Mathf.Deg2Rad);
		float _z =  Vector3.zero.z + radius * Mathf.Cos ((angle*angularSpeed + angleStart) * Mathf.Deg2Rad);

		transform.localPosition = new Vector3(_x , 0, _z );
		// Turns the right axis toward the world origin, measured from world position rather than
		// from the parent.
		transform.right = Vector3.zero - transform.position;
		angle += direction;
	}
	#endregion

	#region EventHandlers

	#endregion

	#region PublicMethods
	public void Init(float _speed, float _angleStart)
	{
		angularSpeed = _speed;
		angleStart = _angleStart;
	}

	public void Remove()
	{

	}
	#endregion

	#region PrivateMethods

	#endregion
}

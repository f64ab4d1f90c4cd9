/*
 * Each frame moves the object on a circle around its parent's origin, with a small vertical bob.
 * The angle grows by direction once per frame, so orbit speed follows the frame rate. Init sets
 * the angular speed and the start offset.
 */
using UnityEngine;

public class Orb : MonoBehaviour, IRemovable
{

	#region Variables
	[SerializeField]	private float	radius;
	[SerializeField]	private float	angularSpeed;
	[SerializeField]	private int		direction = 1;

						private float	angle;
						public	float	angleStart;
	#endregion

	#region BasicMonobehavior
	private void Update()
	{
		// For example, angle 30, speed 2 and start 90 give 150°, so x = 0.5r and z = -0.866r.
		float _x =  1.0f * radius * Mathf.Sin ((angle*angularSpeed + angleStart) * Mathf.Deg2Rad);
		float _z =  1.0f * radius * Mathf.Cos ((angle*angularSpeed + angleStart) * Mathf.Deg2Rad);
		// The bob keeps Y between 0.08 and 0.12.
		float _y = 0.1f + 0.02f*Mathf.Sin(Time.time*5);
		transform.localPosition = new Vector3(_x,_y,_z);
		angle += direction;
	}
	#endregion

	#region EventHandlers
	private void OnTriggerEnter(Collider _coll)
	{
	}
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

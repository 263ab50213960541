/*
 * Spins the object in place every frame about its own position and a settable axis.
 */
using UnityEngine;

public class rotatAround : MonoBehaviour 
{
	public float _rotateSpeed = 1f;
	public Vector3 _rotateAxis = Vector3.up;
	public float rotateSpeed
	{
		get { return _rotateSpeed; }
		set { _rotateSpeed = value; }
	}
	public Vector3 rotateAxis
	{
		get { return _rotateAxis; }
		set { _rotateAxis = value; }
	}
	void Update () 
	{
		// The angle is in degrees per frame, so at 60 fps a speed of 1 turns 60 degrees a second.
		gameObject.transform.RotateAround(gameObject.transform.position, rotateAxis, rotateSpeed);
	}
}

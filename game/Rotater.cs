/*
 * Spins the object continuously at per-axis speeds in degrees per second, and can start it at a
 * random angle.
 */
using System;
using UnityEngine;

public class Rotater : MonoBehaviour
{
	public float xRotationSpeed;
	public float yRotationSpeed;
	public float zRotationSpeed;

	public bool randomStartOffset;

	private void Start()
	{
		if (randomStartOffset) {
			var offset = UnityEngine.Random.Range (0f, 360f);
			// One random angle from 0 to 360 is applied to every axis with a nonzero speed. Axes
			// with zero speed keep their start rotation.
			if (xRotationSpeed != 0) {
				this.gameObject.transform.Rotate (new Vector3 (offset, 0, 0));
			}
			if (yRotationSpeed != 0) {
				this.gameObject.transform.Rotate (new Vector3 (0, offset, 0));
			}
			if (zRotationSpeed != 0) {
				this.gameObject.transform.Rotate (new Vector3 (0,0,offset));
			}
		}
	}

	void Update()
	{
		// Scaling by deltaTime makes a speed of 90 turn 90 degrees per second whatever the frame
		// rate. Multiplying on the right applies the rotation in local axes.
		this.gameObject.transform.rotation *= Quaternion.Euler (xRotationSpeed * Time.deltaTime, yRotationSpeed * Time.deltaTime, zRotationSpeed * Time.deltaTime);
	}
}

/*
 * Base behaviour for a car with a rigidbody and wheel transforms. init turns the chosen axis into
 * a wheel spin vector and resets blinking, and move spins the wheels each physics step. flashCar
 * starts a short blink, which updateState then drives by toggling the renderers gathered by
 * checkFlashRender and zeroing the rigidbody's motion on each toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
	protected Transform trans;
	public Transform[] wheels;
	protected Vector3 wheelRotateSpeed;
	public Global.Axis wheelRotateAxis;
	public float wheelSpeed = 5.0F;

	[HideInInspector]
	public bool flashState = false;
	protected Rigidbody rigid;

	protected float initSpeed = 50;
	protected float moveSpeed = 50;
	protected float flashTime = 0;
	protected List<Renderer> flashRender = new List<Renderer>();
	protected float flashInterval = 0.2F;

	public virtual void init(bool revive)
	{
		switch (wheelRotateAxis) 
		{
			case Global.Axis.Left:
				wheelRotateSpeed = Global.VECTOR_LEFT;
				break;
			case Global.Axis.Right:
				wheelRotateSpeed = Global.VECTOR_RIGHT;
				break;
			case Global.Axis.Forward:
				wheelRotateSpeed = Global.VECTOR_FORWARD;
				break;
			case Global.Axis.Back:
				wheelRotateSpeed = Global.VECTOR_BACK;
				break;
			case Global.Axis.Up:
				wheelRotateSpeed = Global.VECTOR_UP;
				break;
			case Global.Axis.Down:
				wheelRotateSpeed = Global.VECTOR_DOWN;
				break;
		}

		// The axis vector is scaled by wheelSpeed; for example, Left with the default 5 gives (-5,
		// 0, 0).
		wheelRotateSpeed *= wheelSpeed;

		flashState = false;
		flashTime = 0;
		flashInterval = 0;
		
		updateFlashRender(true);
	}

	protected virtual void move()
	{
		for (int i = wheels.Length - 1;i >= 0; i --) 
		{
			// Rotate takes degrees, so with moveSpeed 50 and a 0.02 s step each wheel turns 5 * 50
			// * 0.02 = 5 degrees per call about its own axis.
			wheels[i].Rotate(wheelRotateSpeed * moveSpeed * Time.fixedDeltaTime, Space.Self);
		}
	}

	protected virtual void updateState()
	{
		if (flashState)
		{
			flashTime += Time.fixedDeltaTime;
			if (flashTime < Global.CAR_FLASH_TIME)
			{
				flashInterval += Time.fixedDeltaTime;
				// flashCar preloads flashInterval with CAR_FLASH_INTERVAL, so the first step
				// already passes this test and the first toggle comes at once.
				if (flashInterval > Global.CAR_FLASH_INTERVAL)
				{
					flashInterval = 0;
					
					resetRigid();
					
					if (flashRender.Count > 0)
					{
						// All renderers take the opposite of the first one's state, so they blink
						// together; with no renderers collected nothing toggles.
						updateFlashRender(! flashRender[0].enabled);
					}
				}
			}
			else
			{
				flashState = false;
				flashTime = 0;
				updateFlashRender(true);
			}
		}
	}

	protected virtual void setMoveSpeed(float speed)
	{
		moveSpeed = speed;
	}

	protected virtual void checkFlashRender(Transform obj)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		if (null != renderer)
		{
			flashRender.Add(renderer);
		}

		// This walks depth-first over every descendant; calling it twice on the same object adds
		// each renderer again.
		for (int i = obj.childCount - 1; i >= 0; i --)
		{
			checkFlashRender(obj.GetChild(i));
		}
	}

	public virtual void updateFlashRender(bool state)
	{
		for (int i = flashRender.Count - 1; i >= 0; i --)
		{
			flashRender[i].enabled = state;
		}	
	}

	public virtual void flashCar(int lossLife)
	{
		this.resetRigid();
		
		if (!PlayerCar.isReady || GameUI.paused) 
		{
			return;
		} 

		if (flashState)
		{
			flashTime = 0;
			return;
		}

		flashState = true;
		flashInterval = Global.CAR_FLASH_INTERVAL;
		flashTime = 0;
	}

	public float getMass()
	{
		return rigid.mass;
	}

	public virtual void resetRigid()
	{
		if (null != rigid)
		{
			rigid.velocity = Global.VECTOR_ZERO;
			rigid.angularVelocity = Global.VECTOR_ZERO;
		}
	}

}

/*
 * Makes an object bob: each axis of local position, scale and rotation can swing sinusoidally
 * around the value it had at Start. Start records those rest values and picks, for each axis,
 * either the sine function or a pass-through. It also picks the frame update: a wait of startTime
 * seconds first, or motion at once. Each frame, the chosen update rewrites all three transform
 * channels through the per-axis functions.
 */
using UnityEngine;
using System;

public class BreathMove : MonoBehaviour
{
	/// <summary>
	/// Seconds to wait before motion begins; 0 or less starts it immediately.
	/// </summary>
	public float startTime = 0;
	/// <summary>
	/// Per-axis amplitude and angular speed in radians per second. An axis moves only when its
	/// speed is above zero; zero or negative speed leaves it untouched.
	/// </summary>
	public Vector3 posMoveRadius;
	public Vector3 posMoveSpeed;
	public Vector3 sclMoveRadius;
	public Vector3 sclMoveSpeed;
	public Vector3 rotMoveRadius;
	public Vector3 rotMoveSpeed;

	private Vector3 posDef;
	private Vector3 sclDef;
	private Vector3 rotDef;
	/// <summary>
	/// Seconds of motion so far. It only advances after the delay, and sin(0) is 0, so motion
	/// begins from the rest values with no jump.
	/// </summary>
	private float curve = 0;
	private float timer = 0;
	private Vector3 tempVec;
	private Action update;
	/// <summary>
	/// Chosen once in Start; each is either UpdateValue or UpdateValueDummy.
	/// </summary>
	private Func<float,float,float,float,float> updatePosX;
	private Func<float,float,float,float,float> updatePosY;
	private Func<float,float,float,float,float> updatePosZ;
	private Func<float,float,float,float,float> updateSclX;
	private Func<float,float,float,float,float> updateSclY;
	private Func<float,float,float,float,float> updateSclZ;
	private Func<float,float,float,float,float> updateRotX;
	private Func<float,float,float,float,float> updateRotY;
	private Func<float,float,float,float,float> updateRotZ;

	void Start()
	{
		this.posDef = this.transform.localPosition;
		this.sclDef = this.transform.localScale;
		this.rotDef = this.transform.localEulerAngles;

		if (startTime > 0)
		{
			this.update = UpdateTime;
		}
		else
		{
			this.update = UpdateMove;
		}
		if (posMoveSpeed.x > 0)
		{
			this.updatePosX = UpdateValue;
		}
		else
		{
			this.updatePosX = UpdateValueDummy;
		}
		if (posMoveSpeed.y > 0)
		{
			this.updatePosY = UpdateValue;
		}
		else
		{
			this.updatePosY = UpdateValueDummy;
		}
		if (posMoveSpeed.z > 0)
		{
			this.updatePosZ = UpdateValue;
		}
		else
		{
			this.updatePosZ = UpdateValueDummy;
		}
		if (sclMoveSpeed.x > 0)
		{
			this.updateSclX = UpdateValue;
		}
		else
		{
			this.updateSclX = UpdateValueDummy;
		}
		if (sclMoveSpeed.y > 0)
		{
			this.updateSclY = UpdateValue;
		}
		else
		{
			this.updateSclY = UpdateValueDummy;
		}
		if (sclMoveSpeed.z > 0)
		{
			this.updateSclZ = UpdateValue;
		}
		else
		{
			this.updateSclZ = UpdateValueDummy;
		}
		if (rotMoveSpeed.x > 0)
		{
			this.updateRotX = UpdateValue;
		}
		else
		{
			this.updateRotX = UpdateValueDummy;
		}
		if (rotMoveSpeed.y > 0)
		{
			this.updateRotY = UpdateValue;
		}
		else
		{
			this.updateRotY = UpdateValueDummy;
		}
		if (rotMoveSpeed.z > 0)
		{
			this.updateRotZ = UpdateValue;
		}
		else
		{
			this.updateRotZ = UpdateValueDummy;
		}
	}

	void Update()
	{
		this.update ();
	}

	private void UpdateTime ()
	{
		// Counts the delay, then replaces itself with UpdateMove, so this check stops once the
		// delay has passed.
		this.timer += Time.deltaTime;

		//スタート時間との比較
		if (this.timer >= this.startTime)
		{
			this.update = UpdateMove;
		}
	}

	private void UpdateMove ()
	{
		//数値算出
		this.curve += Time.deltaTime;

		//座標
		this.tempVec = this.transform.localPosition;
		this.tempVec.x = this.updatePosX(this.tempVec.x, this.posDef.x, this.posMoveRadius.x, this.posMoveSpeed.x);
		this.tempVec.y = this.updatePosY(this.tempVec.y, this.posDef.y, this.posMoveRadius.y, this.posMoveSpeed.y);
		this.tempVec.z = this.updatePosZ(this.tempVec.z, this.posDef.z, this.posMoveRadius.z, this.posMoveSpeed.z);
		this.transform.localPosition = this.tempVec;

		//スケール
		this.tempVec = this.transform.localScale;
		this.tempVec.x = this.updateSclX(this.tempVec.x, this.sclDef.x, this.sclMoveRadius.x, this.sclMoveSpeed.x);
		this.tempVec.y = this.updateSclY(this.tempVec.y, this.sclDef.y, this.sclMoveRadius.y, this.sclMoveSpeed.y);
		this.tempVec.z = this.updateSclZ(this.tempVec.z, this.sclDef.z, this.sclMoveRadius.z, this.sclMoveSpeed.z);
		this.transform.localScale = this.tempVec;

		//角度
		this.tempVec = this.transform.localEulerAngles;
		this.tempVec.x = this.updateRotX(this.tempVec.x, this.rotDef.x, this.rotMoveRadius.x, this.rotMoveSpeed.x);
		this.tempVec.y = this.updateRotY(this.tempVec.y, this.rotDef.y, this.rotMoveRadius.y, this.rotMoveSpeed.y);
		this.tempVec.z = this.updateRotZ(this.tempVec.z, this.rotDef.z, this.rotMoveRadius.z, this.rotMoveSpeed.z);
		this.transform.localEulerAngles = this.tempVec;
	}

	private float UpdateValue (float floatValue, float defValue, float radius, float speed)
	{
		// curve advances in seconds. For example, centre 1, radius 0.1 and speed 2 give values
		// between 0.9 and 1.1, one cycle every π seconds.
		float curve = Mathf.Sin (this.curve * speed);
		return defValue + curve * radius;
	}

	private float UpdateValueDummy (float floatValue, float defValue, float radius, float speed)
	{
		// Pass-through for disabled axes: returns the current value unchanged.
		return floatValue;
	}
}

/*
 * Base for road objects that wrap a Transform. It reads or writes one position axis at a time in
 * world or local space, switches the object on or off, and forwards component calls to the
 * GameObject. Each subclass decides what Dispose frees.
 */
using System;
using UnityEngine;

/// <summary>
/// A game object of the road (car, item) wrapped around its Transform.
/// </summary>
public abstract class DeObject : IDisposable
{
	public Transform transform;

	protected DeObject(Transform trans)
	{
		transform = trans;
	}

	public bool active
	{
		// Only this member allows a null transform, reading it as inactive; the other members need
		// transform set.
		get { return transform != null && transform.gameObject.active; }
	}

	public virtual void SetActiveRecursively(bool value, bool recursively = true)
	{
		if (recursively)
		{
			transform.gameObject.SetActiveRecursively(value);
		}
		else
		{
			transform.gameObject.active = value;
		}
	}

	public float GetX(bool local)
	{
		return (local ? transform.localPosition : transform.position).x;
	}

	public float GetY(bool local)
	{
		return (local ? transform.localPosition : transform.position).y;
	}

	public float GetZ(bool local)
	{
		return (local ? transform.localPosition : transform.position).z;
	}

	public void SetX(float value, bool local)
	{
		// Reads the whole vector, changes one axis and writes it back, because Transform positions
		// come back as copies: SetX(5, true) on local (1, 2, 3) gives (5, 2, 3).
		Vector3 pos = local ? transform.localPosition : transform.position;
		pos.x = value;
		SetPosition(pos, local);
	}

	public void SetY(float value, bool local)
	{
		Vector3 pos = local ? transform.localPosition : transform.position;
		pos.y = value;
		SetPosition(pos, local);
	}

	public void SetZ(float value, bool local)
	{
		Vector3 pos = local ? transform.localPosition : transform.position;
		pos.z = value;
		SetPosition(pos, local);
	}

	void SetPosition(Vector3 pos, bool local)
	{
		if (local)
		{
			transform.localPosition = pos;
		}
		else
		{
			transform.position = pos;
		}
	}

	public T GetComponent<T>() where T : Component
	{
		return transform.GetComponent<T>();
	}

	public T AddComponent<T>() where T : Component
	{
		return transform.gameObject.AddComponent<T>();
	}

	public abstract void Dispose();
}

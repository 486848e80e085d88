using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The content of an IceScrollPanel: items of one size, some of them active.
/// </summary>
public interface IItemLayer
{
	Vector2 ItemSize { get; }

	List<Transform> ActiveItems { get; }
}

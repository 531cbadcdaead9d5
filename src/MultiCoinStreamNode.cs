/*
 * A serializable holder for one coin-stream node position.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiCoinStreamNode
{
	public Vector3 position;

	public MultiCoinStreamNode(Vector3 position)
	{
		this.position = position;
	}
}

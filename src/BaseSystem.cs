/*
 * Base for the battle subsystems; it holds the Battle2DManager passed in at construction.
 */
using UnityEngine;

public class BaseSystem
{
	public Battle2DManager manager;

	public BaseSystem(Battle2DManager manager)
	{
		this.manager = manager;
	}
}

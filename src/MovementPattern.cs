/*
 * A ScriptableObject that holds no data and has empty Start and Update methods.
 */
using UnityEngine;

public class MovementPattern : ScriptableObject
{
	void Start ()
	{		
	}
	
	void Update ()
	{
		
	}
}

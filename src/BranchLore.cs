/*
 * Holds a second node link, knowsBranch, and has no behaviour of its own.
 */
using UnityEngine;

public class BranchLore : MissionNode
{
	public MissionNode knowsBranch;
}

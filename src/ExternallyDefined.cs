/*
 * Defines the levelling progress states and the three NPC identities as enums.
 */
using UnityEngine;
using UnityEngine.Events;

public enum LevellingStatus
{
	Idle,
	Upgrading,
	Completed
}

public enum NPC
{
    Blacksmith,
    Queen,
    Chamberlain
}

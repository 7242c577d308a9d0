/*
 * Three alignment values; Mid is 0, so it is the value an unset field holds.
 */
using UnityEngine;

public enum NumAlignmnet{
	Mid,
	Left,
	Right,
}

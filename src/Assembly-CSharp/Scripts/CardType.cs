/*
 * Declares fifteen card kinds; by declaration order Hand is 0 and VineUpDown is 14.
 */
using UnityEngine;

public enum CardType{
	Hand,
	Normal,
	Joker,
	JokerLeft, 
	Bandage,
	Key,
	Lock,
	Moss,
	Vine,
	UpDown,
	Chain,
	Kelp,
	Leaf,
	MossUpDown,
	VineUpDown,
}

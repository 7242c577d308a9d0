/*
 * Declares two anchor kinds, Point (value 0) and Area (value 1).
 */
using UnityEngine;

public enum AnchorType{
	Point,
	Area,
}

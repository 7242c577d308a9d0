/*
 * Holds an AnchorType value, set in the Inspector, on its GameObject.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public AnchorType anchorType;
}

/*
 * Component that only tags its GameObject with an AnchorType value.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public AnchorType anchorType;
}

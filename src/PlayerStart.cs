/*
 * An empty component whose Transform gives the position PlayerController uses at spawn and
 * restart.
 */
using UnityEngine;

public class PlayerStart : MonoBehaviour
{
    
}

/*
 * Marker component: a checkpoint carrying it makes the character controller trigger the win.
 */
using UnityEngine;

public class EndPortal : MonoBehaviour
{
}

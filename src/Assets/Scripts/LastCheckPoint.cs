/*
 * An asset holding one respawn position, which is kept across scene reloads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Asset/CheckPoint", order = 0)]
public class LastCheckPoint : ScriptableObject
{
    [SerializeField] public Vector3 Check;
}

using UnityEngine;

/// <summary>
/// Template object (Prefab/TrackSpring) kept inactive by cGameMgr; it carries no state of its own.
/// </summary>
public class TrackSpring : MonoBehaviour
{
}

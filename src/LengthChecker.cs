using UnityEngine;

/// <summary>
/// Template object (Prefab/LengthChecker) kept inactive by cGameMgr; it carries no state of its own.
/// </summary>
public class LengthChecker : MonoBehaviour
{
}

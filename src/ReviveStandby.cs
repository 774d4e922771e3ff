using UnityEngine;

/// <summary>
/// Marks an object waiting to bring a fallen player back. The result screen removes them all.
/// </summary>
public class ReviveStandby : MonoBehaviour {
}

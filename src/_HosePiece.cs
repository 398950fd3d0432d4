using UnityEngine;

/// <summary>
/// A piece of hose that is carried and laid like a high-pressure hose.
/// </summary>
public class _HosePiece : CarryableObject {
}

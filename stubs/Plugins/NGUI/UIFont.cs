// Replacement for NGUI's UIFont: a bitmap font asset that labels point at; only handed from label to label.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}

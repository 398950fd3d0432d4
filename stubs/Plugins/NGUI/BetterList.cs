// Replacement for NGUI's BetterList<T>: NGUI's list type, here a plain List<T>.
using System.Collections.Generic;

public class BetterList<T> : List<T>
{
}

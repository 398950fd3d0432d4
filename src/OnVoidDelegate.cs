using System;

/** Delegate type for a callback with no parameters and no return value */
public delegate void OnVoidDelegate ();

/** Delegate type for a scan callback */
public delegate void OnScanDelegate (AstarPath script);

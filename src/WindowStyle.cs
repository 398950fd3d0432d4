/*
 * Win32 window style bits as a Flags enum, with composite styles built by ORing single bits.
 */
using System;
using UnityEngine;

[Flags]
public enum WindowStyle : int {
   WS_BORDER        = 0x800000,
   WS_CAPTION       = 0xc00000,
   WS_CHILD         = 0x40000000,
   WS_CLIPCHILDREN  = 0x02000000,
   WS_CLIPSIBLINGS  = 0x04000000,
   WS_DLGFRAME      = 0x400000,
   WS_HSCROLL       = 0x100000,
   WS_MAXIMIZE      = 0x1000000,
   WS_MAXIMIZEBOX   = 0x10000,
   WS_MINIMIZE      = 0x20000000,
   WS_MINIMIZEBOX   = 0x020000,
   WS_OVERLAPPED    = 0x00000000,
   /// <summary>
   /// WS_OVERLAPPED is zero, so it adds no bits here; enum members may reference members declared
   /// below them.
   /// </summary>
   WS_OVERLAPPEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),
   /// <summary>
   /// 0x80000000 exceeds int's range, so unchecked keeps its bit pattern as a negative value.
   /// </summary>
   WS_POPUP         = unchecked((int)0x80000000),
   WS_POPUPWINDOW   = (WS_POPUP | WS_BORDER | WS_SYSMENU),
   WS_SYSMENU       = 0x00080000,
   WS_TABSTOP       = 0x00010000,
   WS_THICKFRAME    = 0x00040000,
   WS_VISIBLE       = 0x10000000,
   WS_VSCROLL       = 0x200000,
   UNITY_DEFAULT    = ( WS_VISIBLE | WS_CLIPSIBLINGS),
}

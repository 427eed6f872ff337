using System;
using System.Runtime.InteropServices;

namespace Barcode2WinPro;

/// <summary>
/// The Windows shell's NOTIFYITEM, as passed to INotificationCb.Notify; field order, types and
/// character set keep the native layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NOTIFYITEM
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string pszExeName;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string pszTip;
    public IntPtr hIcon;
    public IntPtr hWnd;
    public uint dwPreference;
    public uint uID;
    public Guid guidItem;
}

/*
 * Declares a COM interface with one callback method that receives an event code and a NOTIFYITEM
 * by reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


#pragma warning disable CA1416 // Validate platform compatibility

namespace Barcode2WinPro;

[ComImport]
[Guid("D782CCBA-AFB0-43F1-94DB-FDA3779EACCB")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INotificationCb
{
    void Notify([In] uint nEvent, [In] ref NOTIFYITEM notifyItem);
}

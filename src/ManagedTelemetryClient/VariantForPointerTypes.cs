using System;
using System.Runtime.InteropServices;

namespace ManagedTelemetryClient;

[StructLayout(LayoutKind.Sequential)]
public struct VariantForPointerTypes
{
    public ushort vt;          // VARENUM enum type of this instance
	public ushort wReserved1;  // unused
	public ushort wReserved2;  // unused
	public ushort wReserved3;  // unused
	public nint   data1;       // empty or pointer
	public nint   data2;	   // empty or pointer
}

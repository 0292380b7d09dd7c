/*
 * Lays the two line-mode parts at fixed byte offsets, with A at 0, B at 1 and a short at 2. A
 * answers whether the line is empty, an end marker or a main or sub track, and B answers whether
 * it is a system or SP tone track.
 */
using System.Runtime.InteropServices;
namespace ElveLio.MML
{
	[StructLayout(LayoutKind.Explicit)]
	public struct LineMode
	{
		[FieldOffset(0)] public LineModeA A;
		[FieldOffset(1)] public LineModeB B;
		[FieldOffset(2)] private readonly short _dummy;

		public LineMode(LineModeA a, LineModeB b)
		{
			A = a;
			B = b;
			// Both constructors must assign every field of the struct, so the padding is set to
			// zero here too.
			_dummy = 0;
		}
		public LineMode(LineModeA a)
		{
			A = a;
			B = LineModeB.None;
			_dummy = 0;
		}

		public bool IsNone()
		{
			return A == LineModeA.None;
		}
		public bool IsEnd()
		{
			return A == LineModeA.End;
		}
		public bool IsTrack()
		{
			return A == LineModeA.MainTrack || A == LineModeA.SubTrack;
		}
		public bool IsMainTrack()
		{
			return A == LineModeA.MainTrack;
		}
		public bool IsSubTrack()
		{
			return A == LineModeA.SubTrack;
		}
		public bool IsSystemTrack()
		{
			return B == LineModeB.System;
		}
		public bool IsSPToneTrack()
		{
			return B == LineModeB.SPTone;
		}
	}
}

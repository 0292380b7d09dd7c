using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ElveLio.Player
{
	/// <summary>
	/// The MIDI output devices of winmm.dll, opened as ports by name.
	/// </summary>
	public class DeviceManager : IDisposable
	{
		private readonly Dictionary<string, IntPtr> _opened = new Dictionary<string, IntPtr>();

		public string[] GetDeviceNameList()
		{
			var names = new string[WinMM.midiOutGetNumDevs()];
			for (int i = 0; i < names.Length; i++)
			{
				WinMM.midiOutGetDevCaps((UIntPtr)i, out var caps, (uint)Marshal.SizeOf<WinMM.MidiOutCaps>());
				names[i] = caps.Name;
			}
			return names;
		}

		/// <summary>
		/// One port per name, in order: the handle of the device of that name, opened once however
		/// many ports name it, or IntPtr.Zero where no device has the name. What was open before is
		/// closed.
		/// </summary>
		public IntPtr[] Open(string[] names)
		{
			Close();
			var devices = GetDeviceNameList();
			var ports = new IntPtr[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				int device = Array.IndexOf(devices, names[i]);
				if (string.IsNullOrEmpty(names[i]) || device < 0) continue;
				if (!_opened.TryGetValue(names[i], out ports[i]) && WinMM.midiOutOpen(out ports[i], (uint)device, IntPtr.Zero, IntPtr.Zero, 0) == 0)
				{
					_opened[names[i]] = ports[i];
				}
			}
			return ports;
		}

		private void Close()
		{
			foreach (var handle in _opened.Values)
			{
				WinMM.midiOutReset(handle);
				WinMM.midiOutClose(handle);
			}
			_opened.Clear();
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// The MIDI output functions of winmm.dll.
	/// </summary>
	internal static class WinMM
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct MidiOutCaps
		{
			internal ushort Mid, Pid;
			internal uint DriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			internal string Name;
			internal ushort Technology, Voices, Notes, ChannelMask;
			internal uint Support;
		}

		[DllImport("winmm.dll")]
		internal static extern uint midiOutGetNumDevs();

		[DllImport("winmm.dll", EntryPoint = "midiOutGetDevCapsW", CharSet = CharSet.Unicode)]
		internal static extern uint midiOutGetDevCaps(UIntPtr deviceId, out MidiOutCaps caps, uint size);

		[DllImport("winmm.dll")]
		internal static extern uint midiOutOpen(out IntPtr handle, uint deviceId, IntPtr callback, IntPtr instance, uint flags);

		[DllImport("winmm.dll")]
		internal static extern uint midiOutShortMsg(IntPtr handle, uint message);

		[DllImport("winmm.dll")]
		internal static extern uint midiOutReset(IntPtr handle);

		[DllImport("winmm.dll")]
		internal static extern uint midiOutClose(IntPtr handle);
	}
}

/*
 * Integer codes naming what a control event sets: negative codes mark non-controller settings, and
 * positive ones are MIDI controller numbers.
 */
namespace ElveLio.MusicData
{
	public static class ControlCode
	{
		public const int Port = -9900;
		public const int Channel = -9800;

		public const int Tempo = -5000;
		public const int PitchBendRange = -999;
		public const int ProgramChange = -100;
		public const int PitchBend = -99;
		public const int Modulation = 1;
		public const int Volume = 7;
		public const int Pan = 10;
		public const int Expression = 11;
	}
}

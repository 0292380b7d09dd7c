/*
 * Holds a musical position as bar, beat and tick, with no range checks.
 */
namespace ElveLio.MML
{
	public struct BarBeatTick
	{
		public int Bar, Beat, Tick;

		public BarBeatTick(int bar, int beat, int tick)
		{
			this.Bar = bar;
			this.Beat = beat;
			this.Tick = tick;
		}
	}
}

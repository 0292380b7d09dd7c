/*
 * Reserved negative track numbers, each wrapped in a one-element array like the arrays held in
 * Tracks.
 */
namespace ElveLio.MML
{
	/// <summary>
	/// 特殊なトラック番号
	/// </summary>
	class MMLTracks
	{
		internal static readonly int[] System = new int[] { -1 };
		internal static readonly int[] SystemGlobal = new int[] { -2 };
		internal static readonly int[] Macro = new int[] { -3 };
	}
}

using System.Drawing;

namespace ElveLio.Properties
{
	/// <summary>
	/// The project tree's icons; the art is not part of the sources, so each is a blank 16×16
	/// placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap ProjectFilterFile_16x => new Bitmap(16, 16);
		internal static Bitmap FolderOpened_grey_16x => new Bitmap(16, 16);
		internal static Bitmap FolderClosed_grey_16x => new Bitmap(16, 16);
		internal static Bitmap Code_16x => new Bitmap(16, 16);
	}
}

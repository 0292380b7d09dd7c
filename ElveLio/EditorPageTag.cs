/*
 * Holds a name and an Azuki editor control, both null until set.
 */
using Sgry.Azuki.WinForms;

namespace ElveLio
{
	public class EditorPageTag
	{
		public string Name { get; set; } = null;
		public AzukiControl Azuki { get; set; } = null;
	}
}

// Stand-in for the Azuki text editor's colours, markings and fonts (Sgry.Azuki), which no package
// registry serves: the members this program calls, written from how it calls them.
using System.Collections.Generic;
using System.Drawing;

namespace Sgry.Azuki
{
	/// <summary>
	/// The fore and back colour of each CharClass, and the decoration of each marking id.
	/// </summary>
	public class ColorScheme
	{
		private readonly Color[] _fore = new Color[256], _back = new Color[256];
		private readonly Dictionary<int, UnderlineTextDecoration> _decorations = new Dictionary<int, UnderlineTextDecoration>();

		public static ColorScheme Default => new ColorScheme();

		public Color BackColor { get; set; } = Color.White;

		public ColorScheme()
		{
			for (int i = 0; i < _fore.Length; i++)
			{
				_fore[i] = Color.Black;
				_back[i] = Color.Transparent;
			}
		}

		public void SetColor(CharClass klass, Color fore, Color back)
		{
			_fore[(int)klass] = fore;
			_back[(int)klass] = back;
		}

		internal void GetColor(CharClass klass, out Color fore, out Color back)
		{
			fore = _fore[(int)klass];
			back = _back[(int)klass];
		}

		public void SetMarkingDecoration(int markingID, UnderlineTextDecoration decoration)
		{
			_decorations[markingID] = decoration;
		}

		internal IEnumerable<KeyValuePair<int, UnderlineTextDecoration>> Decorations => _decorations;
	}

	public enum LineStyle
	{
		SolidOpaque,
	}

	/// <summary>
	/// A solid line under the marked characters.
	/// </summary>
	public class UnderlineTextDecoration
	{
		public LineStyle LineStyle { get; }
		public Color LineColor { get; }

		public UnderlineTextDecoration(LineStyle lineStyle, Color lineColor)
		{
			LineStyle = lineStyle;
			LineColor = lineColor;
		}
	}

	public class MarkingInfo
	{
		public int ID { get; }
		public string Name { get; }

		public MarkingInfo(int id, string name)
		{
			ID = id;
			Name = name;
		}
	}

	/// <summary>
	/// The marking ids in use, by id.
	/// </summary>
	public static class Marking
	{
		private static readonly Dictionary<int, MarkingInfo> _infos = new Dictionary<int, MarkingInfo>();

		public static void Register(MarkingInfo info)
		{
			_infos[info.ID] = info;
		}
	}

	public class FontInfo
	{
		public string Name { get; }
		public float Size { get; }

		public FontInfo(string name, float size)
		{
			Name = name;
			Size = size;
		}
	}
}

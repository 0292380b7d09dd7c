/*
 * Saves a project to one text file and loads it back. Save writes a single JSON header line
 * describing the unit and folder tree, with each unit's line count, then appends each unit's text.
 * Load parses that header, then walks the tree depth-first and reads each unit's stated number of
 * lines to rebuild it. Load expects the unit texts to follow in the same order the header lists
 * them.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using ElveLio.MML;

namespace ElveLio {
	public static class ProjectFile {
		public static void Save(Project proj) {
			// A project with no path is silently not written.
			if(string.IsNullOrEmpty(proj.FilePath))
				return;
			var header = new Header {
				Units = new List<UnitNode>()
			};
			header.SetDefaultVersion();
			void collect(IProjectItem parent, List<UnitNode> nodes) {
				foreach(var unitOrFolder in parent.GetChildren()) {
					var node = new UnitNode(unitOrFolder.Name);
					nodes.Add(node);
					if(unitOrFolder is Unit) {
						node.Type = UnitNode.NodeType.Unit;
						// Load reads exactly this many lines back for the unit.
						node.Line = unitOrFolder.Document.LineCount;
					}
					else {
						node.Type = UnitNode.NodeType.Folder;
						node.Nodes = new List<UnitNode>();
						collect(unitOrFolder, node.Nodes);
					}
				}
			}
			collect(proj.ItemTree, header.Units);
			var ops = new JsonSerializerOptions {
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
				Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
			};
			// Default options produce no indentation, so the header stays on one line for Load's
			// single ReadLine.
			string json = JsonSerializer.Serialize(header, ops);
			using(var sw = new StreamWriter(proj.FilePath)) {
				sw.WriteLine(json);
				foreach(Unit unit in proj.Units) {
					sw.Write(unit.Document.Text);
					// The trailing newline keeps the next unit on a fresh line; Load strips it
					// again.
					sw.Write(System.Environment.NewLine);
					unit.Document.Saved();
				}
			}
		}

		public static Project Load(string path)
		{
			var fs = new StreamReader(path);
			try {
				string line = fs.ReadLine();
				var ops = new JsonSerializerOptions {
					Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
					Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
				};
				var json = JsonSerializer.Deserialize<Header>(line, ops);
				var newProj = new Project {
					FilePath = path
				};
				var root = ProjectItems.CreateRoot(newProj);
				void load(List<UnitNode> nodes, IProjectItem parent) {
					int nllen = System.Environment.NewLine.Length;
					foreach(var node in nodes) {
						switch(node.Type) {
						case UnitNode.NodeType.Unit:
							var sb = new StringBuilder();
							for(int i = 0; i < node.Line; ++i)
								sb.AppendLine(fs.ReadLine());
							// Drops the last newline added by AppendLine: lines "a" and "b"
							// rebuild as "a\nb", not "a\nb\n".
							sb.Remove(sb.Length - nllen, nllen);
							var unit = ProjectItems.CreateUnit(node.Name, sb.ToString());
							parent.AddChild(unit);
							break;
						case UnitNode.NodeType.Folder:
							var folder = ProjectItems.CreateFolder(node.Name);
							parent.AddChild(folder);
							load(node.Nodes, folder);
							break;
						}
					}
				}
				load(json.Units, root);
				newProj.ItemTree = root;
				return newProj;
			}
			finally {
				// Closes the reader whether loading succeeds or throws.
				fs?.Dispose();
			}
		}

		private class Header {
			public string Version {get;set;}
			public List<UnitNode> Units {get;set;}
			internal void SetDefaultVersion() {
				Version = Util.Version;
			}
		}
		private class UnitNode {
			public NodeType Type {get;set;}
			[JsonIgnore(Condition=JsonIgnoreCondition.WhenWritingNull)]
			public List<UnitNode> Nodes {get;set;}
			public string Name {get;set;}
			/// <summary>
			/// Folders keep Line at 0, so it is omitted for them and reads back as 0.
			/// </summary>
			[JsonIgnore(Condition=JsonIgnoreCondition.WhenWritingDefault)]
			public int Line {get;set;}
			public enum NodeType {Unit,Folder}
			public UnitNode() { }
			public UnitNode(string name) {
				Name = name;
			}
		}
	}
}

/*
 * Adapts an Azuki Document to the IUnitDocument interface: text, lines, highlight classes and
 * error marks. Every document that receives an error mark is tracked in a static set, so UnMarkAll
 * can clear marks across all units before each compile.
 */
using System.Collections.Generic;
using Sgry.Azuki;
using ElveLio.MML;

namespace ElveLio
{
    public class UnitDocumentAzuki : IUnitDocument
    {
        public string Text
        {
            get { return Document.Text; }
            set
            {
                Document.Text = value;
                // Clearing history means text set this way, such as when loading, cannot be
                // undone.
                Document.ClearHistory();
            }
        }

        public int LineCount
        {
            get { return Document.LineCount; }
        }

        public IEnumerable<string> GetLines()
        {
            // Lines are copied into an array when called, so later edits do not change the result.
            string[] lines = new string[Document.LineCount];
            for (int i = 0; i < Document.LineCount; i++)
            {
                lines[i] = Document.GetLineContent(i);
            }
            return lines;
        }

        public void MarkError(Command cmd)
        {
            ref readonly var info = ref cmd.Info;

            int jstart = Document.GetCharIndexFromLineColumnIndex(info.Line, info.Char);
            // The mark spans the command's characters. Char 4 with NextChar 9 marks five
            // characters from the start index, cut off at the document end.
            int jend = jstart + info.NextChar - info.Char;
            if (jend > Document.Length) { jend = Document.Length; }
            // Mark ID 0 is the "error" marking registered in MainForm.
            Document.Mark(jstart, jend, 0);
            RegisterMark(Document);
        }

        public void Saved()
        {
            Document.IsDirty = false;
        }

        public void SetLineHighlight(int index, HighlightColor[] colors)
        {
            int jstart = Document.GetCharIndexFromLineColumnIndex(index, 0);
            for (int i = 0; i < colors.Length; ++i)
            {
                // HighlightColor values are cast directly to CharClass, so the two enums must keep
                // matching numbers. One color is applied per character, starting from column 0.
                Document.SetCharClass(jstart + i, (CharClass)colors[i]);
            }
        }

        public Document Document { get; } = new Document();

        ///<summary>エラーマークを付けたドキュメントのリスト</summary>
        private static readonly HashSet<Document> _list = new HashSet<Document>();

        ///<summary>エラーマークを付けたドキュメントをリストに登録する</summary>
        private static void RegisterMark(Document doc)
        {
            // The set ignores a document that is already listed.
            _list.Add(doc);
        }

        ///<summary>すべてのエラーマークをはずす</summary>
        public static void UnMarkAll()
        {
            foreach (var doc in _list)
            {
                doc.Unmark(0, doc.Length, 0);
            }
            _list.Clear();
        }
    }
}

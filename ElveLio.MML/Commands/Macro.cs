/*
 * Defines macros. The header parses a name, switches the line into a main-track mode of the
 * macro's kind (tone or rhythm), and requires ':'. During the second pass, the macro becomes the
 * parent for the commands that follow. Its name is then registered in Global.Macros, where
 * DeployMacro looks it up.
 */
using System;

namespace ElveLio.MML.Commands
{
    abstract class Macro : Block, IRegistSymbol
    {
        protected string _symbol;
        protected abstract LineModeB LineMode { get; }

        internal override BlockType Type => BlockType.Macro;

        internal override void Parse(MMLBase mml)
        {
            _symbol = mml.GetSymbolNotNull();
            mml.RegistSymbolCommands.Add(this);
            mml.LineMode = new LineMode(LineModeA.MainTrack, LineMode);
            mml.Tracks = MMLTracks.Macro;
            // Macro lines get MMLTracks.Macro and InfoTrack -2. This sets them apart from system
            // lines, which H_Track gives InfoTrack -1.
            mml.InfoTrack = -2;
            if (!mml.IsChar(':'))
                throw new MMLException(": が必要です。");
        }

        /// <summary>
        /// Resets the block, makes it the current parent, and points the bookmark at the end of its
        /// Child list.
        /// </summary>
        internal override void Pass2Deploy(StructureData sd)
        {
            Initialize();
            sd.Parent = this;
            sd.BookMark.Block = sd.Parent.Child;
            sd.BookMark.Index = sd.Parent.Child.Count;
        }

        public void Pass2RegistSymbol(Pass2GlobalData global)
        {
            // A duplicate name throws instead of overwriting the earlier macro.
            if (global.Macros.ContainsKey(_symbol))
                throw new MMLException(this, "マクロ名が重複しています。");
            global.Macros.Add(_symbol, this);
        }

        /// <summary>
        /// Walks the body directly with no nest check; DeployMacro applies the depth guard.
        /// </summary>
        internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
        {
            foreach (var c in Child)
            {
                c.Pass2AccumulateTupletData(data);
            }
            return false;
        }
    }

    sealed class ToneMacro : Macro
    {
        protected override LineModeB LineMode => LineModeB.Tone;
    }

    sealed class RhythmMacro : Macro
    {
        protected override LineModeB LineMode => LineModeB.Rhythm;
    }
}

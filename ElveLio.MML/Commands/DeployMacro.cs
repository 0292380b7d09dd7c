/*
 * Expands a named macro where it is written. Parse reads the name. Both second-pass walks look the
 * name up in a macro dictionary on first use, cache the resulting Block, and recurse into it. A
 * nest counter stops runaway or circular expansion.
 */
using System.Collections.Generic;

namespace ElveLio.MML.Commands
{
    class DeployMacro : Command
    {
        string _symbol;
        Block _macro;

        internal override void Parse(MMLBase mml)
        {
            _symbol = mml.GetSymbolNotNull();
        }

        /// <summary>
        /// Resolves the name lazily and caches it, so later calls ignore the dictionary passed in.
        /// An unknown name throws MMLException.
        /// </summary>
        Block GetMacroObj(Dictionary<string, Block> macros)
        {
            if (_macro == null)
            {
                if (!macros.ContainsKey(_symbol))
                    throw new MMLException(this, "未定義のマクロです。");
                _macro = macros[_symbol];
            }
            return _macro;
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            // A depth of 16 is the limit. A macro that expands itself, directly or through others,
            // reaches it and throws instead of recursing forever. The counter is decremented after
            // the call, so sibling expansions start from the same depth.
            if (track.MacroNest == 16)
                throw new MMLException(this, "マクロのネストが深すぎる、もしくは循環参照しています。");
            track.MacroNest++;
            GetMacroObj(track.Global.Macros).Pass2Compile(track);
            track.MacroNest--;
            return false;
        }

        internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
        {
            if (data.MacroNest == 16)
                throw new MMLException(this, "マクロのネストが深すぎる、もしくは循環参照しています。");
            data.MacroNest++;
            GetMacroObj(data.Macros).Pass2AccumulateTupletData(data);
            data.MacroNest--;
            return false;
        }
    }
}

using System;

namespace ElveLio.MML
{
    /// <summary>
    /// トラックのモード
    /// </summary>
    public enum LineModeA : byte
    {
        /// <summary>
        /// The line's role; End stops further parsing of the score.
        /// </summary>
        None = 0,
        System,
        End,
        MainTrack,
        SubTrack,
        Comment
    }

    /// <summary>
    /// メインのときのトラックのモード
    /// </summary>
    public enum LineModeB : byte
    {
        /// <summary>
        /// Kind of main track, also reused for sub-tracks and macros; None means no main track
        /// exists yet.
        /// </summary>
        None = 0,
        System,
        Tone,
        SPTone,
        Rhythm
    }

    /// <summary>
    /// コマンド情報
    /// </summary>
    public struct CommandInfo
    {
        /// <summary>
        /// トラック
        /// </summary>
        public Unit Unit;
        /// <summary>
        /// 行番号
        /// </summary>
        public int Line;
        /// <summary>
        /// 文字番号
        /// </summary>
        public int Char;
        /// <summary>
        /// 次のコマンドの文字番号
        /// </summary>
        public int NextChar;
        /// <summary>
        /// 曲頭を0とする絶対時間
        /// </summary>
        public long Tick;
        /// <summary>
        /// その時点でのオクターブ
        /// </summary>
        public int Octave;
    }
}

/*
 * Parse reads "numerator / denominator" and allows only power-of-two denominators. Compile emits a
 * time signature event and appends the signature to the shared global list. It rejects any
 * signature that does not start on a bar line of the signature currently in force.
 */
namespace ElveLio.MML.Commands
{
    class TimeSignature : Command
    {
        int _numerator, _denominator;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _numerator = mml.GetIntRangeNotNull(1, 127);
            mml.SkipWhiteSpace();
            if (!mml.IsChar('/'))
                throw new MMLException("パラメータが足りません。");
            mml.SkipWhiteSpace();
            _denominator = mml.GetIntRangeNotNull(1, 128);
            // The range check allows 1 to 128, and this switch then keeps only powers of two, so 3
            // or 12 throw.
            switch (_denominator)
            {
                case 1:
                case 2:
                case 4:
                case 8:
                case 16:
                case 32:
                case 64:
                case 128:
                    break;
                default:
                    throw new MMLException("拍子の分母には1,2,4,8,16,32,64,128のみが指定できます。");
            }
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            var ts = track.Global.TimeSignatures;
            lock (ts)
            {
                // The last entry is the signature in force; the list must be non-empty here.
                var current = ts[ts.Count - 1];
                // The distance from where the current signature began must be a whole number of
                // bars. For example, if it began at tick 0 and GetBarTick returns 1920, tick 3840
                // passes while 3000 throws.
                if ((track.Tick - current.Tick) % (current.GetBarTick(track.Global.TimeBase)) != 0)
                    throw new MMLException(this, "拍子コマンドは小節の先頭にのみ配置できます。");
                var valvitia = MusicData.ValvitiaEvent_TimeSignature.Create(track.Tick, track.EventId++, _numerator, _denominator);
                track.Valvitia.Add(ref valvitia);
                ts.Add(new TimeSignatureData(track.Tick, _numerator, _denominator));
            }
            return false;
        }
    }
}

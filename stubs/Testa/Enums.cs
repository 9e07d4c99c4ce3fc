// Stand-in for the suite's common enums (Common.Interfaces.Enums) and their helpers.
using System;
using System.Windows.Media;

namespace Common.Interfaces.Enums
{
    [Flags]
    public enum Earside
    {
        Left = 1,
        Right = 2,
        Both = Left | Right
    }

    public static class SignalSideEnums
    {
        public static bool IsBinaural(this Earside earside) => earside == Earside.Both;

        public static bool IsIntersected(this Earside earside, Earside other) => (earside & other) != 0;

        public static bool Includes(this Earside earside, Earside other) => (earside & other) == other;

        public static Earside SingleOrDefault(this Earside earside, Earside defaultEarside)
        {
            return earside == Earside.Left || earside == Earside.Right ? earside : defaultEarside;
        }

        public static Color GetLineColor(this Earside earside)
        {
            switch (earside)
            {
                case Earside.Right:
                    return Colors.Red;
                case Earside.Left:
                    return Colors.Blue;
                default:
                    return Colors.Purple;
            }
        }
    }

    public enum TestId { Audiometry, Tinnitus }

    public enum ModuleId { Audiometry }

    public enum AudioMode { Monaural, Binaural }

    public enum TestAudioMode { Monaural, Binaural }

    public enum PulseType { ToneModulated }

    public enum SignalType { Noise }

    public enum OutputType { Headphones, Headset }

    public enum FrequencyRange { FullAudiometric }

    public enum Commands { Left, Right, Up, Down, Play, PlayOn, PlayOff, Store, New }
}

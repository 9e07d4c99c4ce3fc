/*
 * Turns a tinnitus type into the centre frequency and bandwidth of a signal that sounds like it.
 * For example, NarrowBand gives 4000 and 0.25.
 */
using System;
using Common.Data.Tinnitus;

namespace Modules.AudModule.Tinnitus.Helpers
{
    public static class TinnitusTypeExtensions
    {
        /// <summary>The signal's frequency and bandwidth that sound like the tinnitus type.</summary>
        public static (double frequency, double bandwidth) Filter(this TinnitusType type)
        {
            switch (type)
            {
                case TinnitusType.Tonal:
                    return (4000, 0);
                case TinnitusType.NarrowBand:
                    return (4000, 0.25);
                case TinnitusType.WideBand:
                    return (2000, 3);
                default:
                    // None lands here as well, so callers must not pass it.
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}

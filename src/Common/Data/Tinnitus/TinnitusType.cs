/*
 * Tinnitus sound kinds and the test's three measuring modes.
 */
namespace Common.Data.Tinnitus
{
    public enum TinnitusType
    {
        None,
        Tonal,
        NarrowBand,
        WideBand
    }

    public enum TinnitusMode
    {
        Pitch,
        Threshold,
        MML
    }
}

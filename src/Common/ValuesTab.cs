/*
 * Holds two ascending tables of doubles as static settable properties: RadatTab with 41 entries
 * from 1 to 100 and AtkxTab with 8 entries from 2 to 32.
 */
namespace BlankApp.Common;
public static class ValuesTab
{
    /// <summary>
    /// Each getter returns the same array, so a change to an element is seen by every caller.
    /// </summary>
    public static double[] RadatTab { get; set; } = {
        1, 1.2, 1.4, 1.6, 1.8,

        2, 2.4, 2.8, 3.2, 3.6,

        4, 4.4, 4.8, 5.2, 5.6,

        6, 6.4, 6.8, 7.2, 7.6,

        8,
        8.4,
        9,
        9.6,
        10.2,
        10.8,
        11.4,

        12,
        13,
        14,
        15,
        16,
        17,
        18,
        19,

        20,
        22,
        24,
        26,

        30,

        100};

    public static double[] AtkxTab { get; set; } = { 2, 4, 6, 8, 12, 16, 24, 32 };
}

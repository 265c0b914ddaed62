/*
 * Font choices for reports: sizes whose non-zero values run from 10 to 24 with Default as 0, and
 * three font families.
 */
namespace LorroRiaPermissions
{
    public enum FontSize {
        Default = 0,
        XXSmall = 10,
        XSmall = 12,
        Small = 14,
        Medium = 16,
        Large = 18,
        XLarge = 22,
        XXLarge = 24
    }

    public enum FontFamily {
        TimesNewRoman = 0,
        Arial = 1,
        Georgia = 2
    }
}

using System.Globalization;

public class CultureFormat
{
    /// <summary>
    /// "#,0" rounds to a whole number with group separators, for example 12345.6 becomes "12,346"
    /// in the invariant culture.
    /// </summary>
    private static string _format = "#,0";


    public static NumberFormatInfo NumberFormat
    {
        get
        {
            // Without an AssetController the invariant culture is used, so output then does not
            // follow the player's language.
            if (AssetController.Instance == null)
            {
                // return default NumberFormatInfo is AssetController instance is not set
                return CultureInfo.InvariantCulture.NumberFormat;
            }
            return PlayerData.GetCurrentCulture().NumberFormat;
        }
    }

    /// <summary>
    /// Returns the format for given number.
    /// </summary>
    /// <param name="value">number to format.</param>
    /// <returns>Formated number.</returns>
    public static string GetNumberFormat(float value)
    {
        return value.ToString(_format, NumberFormat);
    }
}

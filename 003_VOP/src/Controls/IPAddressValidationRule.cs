using System.Globalization;
using System.Windows.Controls;

namespace VOP.Controls
{
    /// <summary>
    /// Accepts a dotted IPv4 address: four decimal parts of 0 to 255.
    /// </summary>
    public class IPAddressValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            byte[] octets;
            if (TryParseOctets(value as string, out octets))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, "Invalid IP address");
        }

        /// <summary>
        /// octets is never null on return, but when false is returned it can hold partly parsed
        /// parts.
        /// </summary>
        internal static bool TryParseOctets(string text, out byte[] octets)
        {
            octets = new byte[4];
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // An empty part counts, so "1.2.3" and "1.2.3.4." both fail.
            string[] parts = text.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                // NumberStyles.None refuses signs and spaces, byte refuses 256 and above, and the
                // length limit refuses "0010"; "010" is accepted as 10.
                if (parts[i].Length == 0 || parts[i].Length > 3 ||
                    !byte.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out octets[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

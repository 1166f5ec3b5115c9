using System.Globalization;
using System.Windows.Controls;

namespace VOP.Controls
{
    /// <summary>
    /// Accepts a dotted IPv4 subnet mask whose one bits are contiguous from the top, as
    /// TcpipViewAlpha.ParseNetworkMask does (all ones is refused).
    /// </summary>
    public class SubmaskValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            byte[] octets;
            if (IPAddressValidationRule.TryParseOctets(value as string, out octets))
            {
                uint mask = ((uint)octets[0] << 24) | ((uint)octets[1] << 16) | ((uint)octets[2] << 8) | octets[3];
                uint hostBits = ~mask;
                // Contiguous ones leave host bits of the form 0..01..1, so adding one gives a power of two.
                if (mask != 0xffffffff && (hostBits & (hostBits + 1)) == 0)
                {
                    return ValidationResult.ValidResult;
                }
            }
            return new ValidationResult(false, "Invalid subnet mask");
        }
    }
}

// Stand-in for the outside library Nokia.WindowsPhone8.Definitions (a phone's definitions): maps the
// USB product id a WP8 phone enumerates with to its operating mode. Here the mode is the one the
// stand-in phone (stubs/StandInPhone) declares for its product id.
namespace Nokia.WindowsPhone8.Definitions.OperatingMode
{
    using System;
    using StandInPhone;

    /// <summary>
    /// Operating modes of a WP8 product.
    /// </summary>
    public enum WindowsPhone8ProductOperatingMode
    {
        /// <summary>The product id is not known.</summary>
        Unknown,

        /// <summary>Normal mode.</summary>
        NormalMode,

        /// <summary>Chi (test) mode.</summary>
        ChiMode
    }

    /// <summary>
    /// Converts product identification values to operating modes.
    /// </summary>
    public static class WindowsPhone8ProductOperatingModeConverter
    {
        /// <summary>
        /// Maps a USB product id to the operating mode it stands for.
        /// </summary>
        /// <param name="pid">The product id.</param>
        /// <returns>The operating mode; Unknown for an id no phone uses.</returns>
        public static WindowsPhone8ProductOperatingMode MapProductIdentificationPidToMode(string pid)
        {
            PhoneDescription phone = Phone.Read();
            if (phone == null || !string.Equals(phone.ProductId, pid, StringComparison.OrdinalIgnoreCase))
            {
                return WindowsPhone8ProductOperatingMode.Unknown;
            }

            WindowsPhone8ProductOperatingMode mode;
            return Enum.TryParse(phone.OperatingMode + "Mode", true, out mode) ? mode : WindowsPhone8ProductOperatingMode.Unknown;
        }
    }
}

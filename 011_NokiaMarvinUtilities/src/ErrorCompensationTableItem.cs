namespace Nokia.Marvin.Utilities
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Error Compensation Table Item
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "Nothing of security concern, as it is a data container")]
    public class ErrorCompensationTableItem
    {
        /// <summary>
        /// Name of the route.
        /// </summary>
        private string routeName;

        private double frequency;

        private double attenuation;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCompensationTableItem"/> class. 
        /// </summary>
        public ErrorCompensationTableItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCompensationTableItem" /> class.
        /// </summary>
        /// <param name="routeName">Name of the route.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="attenuation">The attenuation.</param>
        public ErrorCompensationTableItem(string routeName, double frequency, double attenuation)
            : this()
        {
            // All three values go through the property setters, so an empty or null route name
            // throws ArgumentOutOfRangeException here.
            this.RouteName = routeName;
            this.Frequency = frequency;
            this.Attenuation = attenuation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCompensationTableItem" /> class.
        /// </summary>
        /// <param name="copyItem">An item used for initialization</param>
        public ErrorCompensationTableItem(ErrorCompensationTableItem copyItem)
            : this()
        {
            // The route name is copied to the field, so an item still without one (from the
            // parameterless constructor) copies as well. Attenuation and Frequency are plain value
            // copies.
            this.routeName = copyItem.RouteName == null ? null : string.Copy(copyItem.RouteName);
            this.Attenuation = copyItem.Attenuation;
            this.Frequency = copyItem.Frequency;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the name of the route.
        /// Name of the route.
        /// e.g. "WCDMA900TX->9302_JSE:1->FE:1",
        /// </summary>
        /// <value>The name of the route.</value>
        [System.ComponentModel.DisplayName("Route name")]
        [System.ComponentModel.Description("The Route name.")]
        [System.ComponentModel.Category("Error Compensation table item")]
        public string RouteName
        {
            get
            {
                return this.routeName;
            }

            // The parameterless constructor leaves routeName null. Only this setter enforces the
            // non-empty rule.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentOutOfRangeException("RouteName can not be null or empty");
                }

                this.routeName = value;
            } //// set
        } //// public string RouteName

        /// <summary>
        /// Gets or sets the frequency. [Hz]
        /// </summary>
        /// <value>The frequency. [Hz]</value>
        [System.ComponentModel.Description("The Frequency. [Hz]")]
        [System.ComponentModel.Category("Error Compensation table item")]
        [System.ComponentModel.DisplayName("Frequency [Hz]")]
        public double Frequency
        {
            get
            {
                return this.frequency;
            }

            set
            {
                this.frequency = value;
            } //// set
        } //// public double Frequency



        /// <summary>
        /// Gets or sets the attenuation. [dB]
        /// </summary>
        /// <value>The attenuation. [dB]</value>
        [System.ComponentModel.Category("Error Compensation table item")]
        [System.ComponentModel.DisplayName("Attenuation [dB]")]
        [System.ComponentModel.Description("The Attenuation. [dB]")]
        public double Attenuation
        {
            get
            {
                return this.attenuation;
            }

            set
            {
                this.attenuation = value;
            } //// set
        } //// public double Attenuation
        #endregion

        #region public methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The pattern uses the invariant culture, but the numbers use the current culture. For
            // example, 9.5e8 Hz prints as "950000000", and fractional parts may use a comma.
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1} Hz, {2} dB)", this.RouteName, this.Frequency.ToString(CultureInfo.CurrentCulture), this.Attenuation.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Determines whether the specified <see cref="ErrorCompensationTableItem" /> is equal to this instance.
        /// </summary>
        /// <param name="obj"><see cref="ErrorCompensationTableItem" /> to compare</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="ErrorCompensationTableItem" /> is equal to this
        /// instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // With the null case handled here, a null argument never reaches the == operator.
            if (obj == null)
            {
                return false;
            }

            // The type test comes before the cast, so any other type returns false instead of
            // throwing InvalidCastException.
            return obj is ErrorCompensationTableItem && this == (ErrorCompensationTableItem)obj;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same two fields as ==, so items that compare equal also hash equal.
            // Attenuation is deliberately left out of both. A null route name hashes as 0.
            return ((this.RouteName == null ? 0 : this.RouteName.GetHashCode()) ^ this.Frequency.GetHashCode());
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="x">Object to the left</param>
        /// <param name="y">Object to the right</param>
        /// <returns>Compesation of the two objects x and y</returns>
        public static bool operator ==(ErrorCompensationTableItem x, ErrorCompensationTableItem y)
        {
            // The same instance (or null on both sides) is equal, and null is not equal to an item.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return false;
            }

            // An item with a null or empty route name is equal to nothing but itself.
            if (String.IsNullOrEmpty(x.RouteName) || String.IsNullOrEmpty(y.RouteName))
            {
                return false;
            }

            // Identity is route name plus exact frequency. Attenuation is ignored, and frequencies
            // are compared exactly, not with the 0.0001 Hz tolerance used by GetRfAttenuation.
            return ((x.RouteName == y.RouteName) && (x.Frequency == y.Frequency));
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="x">Object to the left</param>
        /// <param name="y">Object to the right</param>
        /// <returns>Compesation of the two objects x and y</returns>
        public static bool operator !=(ErrorCompensationTableItem x, ErrorCompensationTableItem y)
        {
            return !(x == y);
        }
        #endregion
    }
}

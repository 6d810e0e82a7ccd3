namespace Nokia.Marvin.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Error Compensation Table
    /// </summary>
    [Serializable]
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix",
        Justification = "Must be named this way because of existing solution.")]
    public class ErrorCompensationTable : Collection<ErrorCompensationTableItem>
    {
        /// <summary>
        /// rangeWhereLinearInterpolationCalculationIsPossible [Hz]
        /// The calculation of linear interpolation is only working in a  
        /// range (rangeWhereLinearInterpolationCalculationIsPossible) in the error compensation table.
        /// When the spacing between 2 items is greater than the rangeWhereLinearInterpolationCalculationIsPossible
        /// an Exception is thrown.
        /// </summary>
        private double rangeWhereLinearInterpolationCalculationIsPossible_Hz = 20e6;

        #region Public methods

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index there the element shall be inserted.</param>
        /// <param name="item">Item to insert.</param>
        protected override void InsertItem(int index, ErrorCompensationTableItem item)
        {
            // Items with a null route name or a frequency of exactly 0 bypass the duplicate check,
            // so such items may repeat.
            if (item.RouteName != null && item.Frequency != 0)
            {
                int combinationCount = this.RouteNameFreqCombinationCount(index, item);
                if (combinationCount > 0)
                {
                    throw new InvalidOperationException("There is already a RouteName/Frequency combination with this value");
                }
            }

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="index">The index there the element shall be set.</param>
        /// <param name="item">Item to set</param>
        protected override void SetItem(int index, ErrorCompensationTableItem item)
        {
            // Replacing an entry with one of the same route and frequency is allowed without
            // counting, since the count would include the entry being replaced.
            if (this[index].RouteName == item.RouteName && this[index].Frequency == item.Frequency)
            {
                base.SetItem(index, item);
            }
            else
            {
                int combinationCount = this.RouteNameFreqCombinationCount(index, item);
                if (combinationCount > 0)
                {
                    throw new InvalidOperationException("There is already a RouteName/Frequency combination with this value");
                }

                base.SetItem(index, item);
            }
        }

        /// <summary>
        /// Gets the rf attenuation. This overload calculates the Surce and Target path together.
        /// </summary>
        /// <param name="source">The source path.</param>
        /// <param name="target">The target path.</param>
        /// <param name="frequencyHZ">The frequency [Hz].</param>
        /// <returns>
        /// Rf attenuation [dB].
        /// </returns>
        public double GetRfAttenuation(string source, string target, double frequencyHZ)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source", "Source of the route must not be null or empty!");
            }

            if (string.IsNullOrEmpty(target))
            {
                throw new ArgumentNullException("target", "Target of the route must not be null or empty!");
            }

            // Builds the composite route name, e.g. "WCDMA900TX" and "FE:1" give
            // "WCDMA900TX->FE:1", which must match RouteName exactly.
            return this.GetRfAttenuation(source + "->" + target, frequencyHZ);
        }

        /// <summary>
        /// Gets the rf attenuation. This overload handles all combination of one end path
        /// </summary>
        /// <param name="route">The route.</param>
        /// <param name="frequencyHZ">The frequency [Hz].</param>
        /// <returns>
        /// Rf attenuation [dB].
        /// </returns>
        public virtual double GetRfAttenuation(string route, double frequencyHZ)
        {
            bool routeFound = false;
            if (string.IsNullOrEmpty(route))
            {
                throw new ArgumentNullException("route", "Route must not be null!");
            }

            // An unknown route is rejected before any frequency logic. This also guarantees that
            // the First() calls below find at least one item.
            foreach (ErrorCompensationTableItem item in this)
            {
                if (item.RouteName == route)
                {
                    routeFound = true;
                }
            }

            if (!routeFound)
            {
                throw new InvalidOperationException("Route name '" + route + "' is not valid! It was not found in error compesation table!");
            }

            // An exact hit is any entry of the route within 0.0001 Hz of the requested frequency.
            IEnumerable<ErrorCompensationTableItem> exactHits =
                from errorCompensationItem in this
                where
                    (errorCompensationItem.RouteName == route)
                    && (Math.Abs(frequencyHZ - errorCompensationItem.Frequency) < 0.0001)
                select errorCompensationItem;

            double attenuationOut;
            // A single hit is returned as stored, with no spacing check.
            if (exactHits.Count() == 1)
            {
                attenuationOut = exactHits.Single().Attenuation;
            }
            else
            {
                //// Value not found directly. Get it via linear interpolation
                //// Item with the lowest frequency for specific route
                ErrorCompensationTableItem lowDevicesFrequencyItem = (
                        (from errorCompensationItem in this
                         where errorCompensationItem.RouteName == route
                         select errorCompensationItem).OrderBy(errorCompensationItem => errorCompensationItem.Frequency).
                        First());

                //// Item with the highest frequency for specific route
                ErrorCompensationTableItem highDevicesFrequencyItem = (
                    from errorCompensationItem in this
                    where errorCompensationItem.RouteName == route
                    select errorCompensationItem).OrderByDescending(
                    errorCompensationItem => errorCompensationItem.Frequency).First();

                // No extrapolation: requests outside the lowest to highest frequency of the route
                // throw.
                if (frequencyHZ < lowDevicesFrequencyItem.Frequency)
                {
                    throw new InvalidOperationException(
                        "Frequency " + frequencyHZ + " Hz is lower than lowest frequency " + lowDevicesFrequencyItem.Frequency +
                        " Hz in error compensation table\r\n" +
                        "for route '" + route + "'!");
                }

                if (frequencyHZ > highDevicesFrequencyItem.Frequency)
                {
                    throw new InvalidOperationException(
                        "Frequency " + frequencyHZ + " Hz is higher than highest frequency " + highDevicesFrequencyItem.Frequency +
                        " Hz in error compensation table\r\n" +
                        "for route '" + route + "'!");
                }

                // When no entry lies within 0.0001 Hz, these are the nearest entries strictly
                // below and strictly above the request, so the divisor below is positive.
                ErrorCompensationTableItem lowFreqItem = (from i in this where i.RouteName == route && i.Frequency <= frequencyHZ orderby i.Frequency descending select i).First();
                ErrorCompensationTableItem uppFreqItem = (from i in this where i.RouteName == route && i.Frequency >= frequencyHZ orderby i.Frequency select i).First();

                //// Check that distance between two adjacent items is not too big/long.
                //// Calculation is not valid if distance is too long.
                if (uppFreqItem.Frequency - lowFreqItem.Frequency > rangeWhereLinearInterpolationCalculationIsPossible_Hz)
                {
                    // For example, entries at 900 MHz and 930 MHz (30 MHz apart, over the 20 MHz
                    // limit) make every non-exact request between them throw.
                    throw new InvalidOperationException(
                        "Spacing between high frequency " + uppFreqItem.Frequency.ToString(CultureInfo.InvariantCulture) + 
                        " and low frequency " + lowFreqItem.Frequency.ToString(CultureInfo.InvariantCulture) + " is too big. " +
                        "Useful linear interpolation calculation cannot be performed. " +
                        "Add new frequency/attenuation entry in error compensation table.");
                }

                // For example, with 900 MHz at 1.0 dB and 910 MHz at 2.0 dB, a request for 905 MHz
                // gives 1.0 + (5e6 × 1.0) / 10e6 = 1.5 dB.
                attenuationOut = (((frequencyHZ - lowFreqItem.Frequency) * (uppFreqItem.Attenuation - lowFreqItem.Attenuation)) /
                                (uppFreqItem.Frequency - lowFreqItem.Frequency)) + lowFreqItem.Attenuation;
            }

            return attenuationOut;
        }

        /// <summary>
        /// Check if RouteName/Frequency combination is already added in list 
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        /// <returns>The amount of combinations</returns>
        public int RouteNameFreqCombinationCount(int index, ErrorCompensationTableItem item)
        {
            // Exact route and frequency match, the same rule as ==, except that null route names
            // are matched here.
            IEnumerable<ErrorCompensationTableItem> routeNameList = from s in this where s.RouteName == item.RouteName & s.Frequency == item.Frequency select s;
            return routeNameList.Count();
        }
        #endregion
    }
}

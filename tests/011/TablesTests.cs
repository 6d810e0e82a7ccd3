/*
 * Checks ErrorCompensationTable, which maps a route and frequency to an RF attenuation, and
 * ConfigKeyTable, which holds configuration keys. Table builds items for one route from
 * alternating frequency and attenuation values, so Table(900e6, 1.0, 910e6, 2.0) makes two points.
 * The tests cover exact lookup and linear interpolation, plus rejection of unknown routes,
 * out-of-range frequencies and too-wide gaps. They also check the uniqueness that Add and the
 * indexer enforce.
 */
using System;
using System.Collections.Generic;
using Nokia.Marvin.Utilities;
using Xunit;

namespace Tests.Marvin
{
    public class TablesTests
    {
        /// <summary>
        /// The route joins two halves with "-&gt;"; lookups may pass the halves separately or the
        /// joined name.
        /// </summary>
        private const string Route = "WCDMA900TX->FE:1";

        private static ErrorCompensationTable Table(params double[] frequencyAttenuation)
        {
            var table = new ErrorCompensationTable();
            // Steps two values at a time; an odd-length argument list would read past the end on
            // the last pair.
            for (int i = 0; i < frequencyAttenuation.Length; i += 2)
            {
                table.Add(new ErrorCompensationTableItem(Route, frequencyAttenuation[i], frequencyAttenuation[i + 1]));
            }

            return table;
        }

        [Fact]
        public void ErrorCompensationTableLooksUpExactAndInterpolatesBetweenNeighbours()
        {
            var table = Table(900e6, 1.0, 910e6, 2.0, 920e6, 4.0);

            Assert.Equal(2.0, table.GetRfAttenuation("WCDMA900TX", "FE:1", 910e6));
            // 905e6 lies halfway between 900e6 (1.0) and 910e6 (2.0), so 1.0 + 0.5 × (2.0 − 1.0) =
            // 1.5. It is compared to 9 decimal places because the result comes from floating-point
            // arithmetic.
            Assert.Equal(1.5, table.GetRfAttenuation("WCDMA900TX", "FE:1", 905e6), 9);
            // 915e6 lies halfway between 910e6 (2.0) and 920e6 (4.0), giving 3.0.
            Assert.Equal(3.0, table.GetRfAttenuation(Route, 915e6), 9);
        }

        [Theory]
        [InlineData("GSM900TX->FE:1", 905e6, "not valid")]
        [InlineData(Route, 899e6, "lower than lowest")]
        [InlineData(Route, 941e6, "higher than highest")]
        [InlineData(Route, 925e6, "too big")]
        public void ErrorCompensationTableRejectsUnknownRouteFrequencyOutsideAndWideSpacing(string route, double frequency, string message)
        {
            // The 30 MHz gap from 910e6 to 940e6 holds the 925e6 case. 899e6 and 941e6 sit just
            // outside the two ends, and the GSM900TX route has no items at all.
            var table = Table(900e6, 1.0, 910e6, 2.0, 940e6, 4.0);

            var error = Assert.Throws<InvalidOperationException>(() => table.GetRfAttenuation(route, frequency));
            Assert.Contains(message, error.Message);
        }

        [Fact]
        public void ErrorCompensationTableKeepsRouteFrequencyPairsUnique()
        {
            var table = Table(900e6, 1.0, 910e6, 2.0);

            // A route and frequency pair already in the table is refused by Add.
            Assert.Throws<InvalidOperationException>(() => table.Add(new ErrorCompensationTableItem(Route, 900e6, 3.0)));
            // The same pair is also refused when assigned to a different index than the one
            // holding it.
            Assert.Throws<InvalidOperationException>(() => table[1] = new ErrorCompensationTableItem(Route, 900e6, 3.0));
            // Putting an item with the same pair back at its own index is allowed, so the check
            // must ignore the slot being replaced.
            table[1] = new ErrorCompensationTableItem(Route, 910e6, 5.0);
            // The same frequency on a different route is not a duplicate.
            table.Add(new ErrorCompensationTableItem("GSM900TX->FE:1", 900e6, 3.0));
            Assert.Equal(5.0, table.GetRfAttenuation(Route, 910e6));
        }

        [Fact]
        public void ErrorCompensationTableItemComparesWithNullAndHashesWithoutARouteName()
        {
            var item = new ErrorCompensationTableItem(Route, 900e6, 1.0);
            var unnamed = new ErrorCompensationTableItem();

            Assert.False(item == null);
            Assert.True(null != item);
            // The default item has no route name; hashing must still work so the item can go into
            // a HashSet.
            Assert.Contains(unnamed, new HashSet<ErrorCompensationTableItem> { unnamed });
        }

        [Fact]
        public void ConfigKeyTableKeepsKeysUniqueButLetsEmptyKeysRepeat()
        {
            var table = new ConfigKeyTable { new ConfigKeyTableItem { ConfigKey = "Station.Id" }, new ConfigKeyTableItem { ConfigKey = "Station.Port" } };

            Assert.Throws<InvalidOperationException>(() => table.Add(new ConfigKeyTableItem { ConfigKey = "Station.Id" }));
            Assert.Throws<InvalidOperationException>(() => table[1] = new ConfigKeyTableItem { ConfigKey = "Station.Id" });
            table[1] = new ConfigKeyTableItem { ConfigKey = "Station.Port" };
            // Empty and null keys may repeat, so the table ends with 2 keyed items plus these 4 =
            // 6.
            table.Add(new ConfigKeyTableItem { ConfigKey = string.Empty });
            table.Add(new ConfigKeyTableItem { ConfigKey = string.Empty });
            table.Add(new ConfigKeyTableItem { ConfigKey = null });
            table.Add(new ConfigKeyTableItem { ConfigKey = null });
            Assert.Equal(6, table.Count);
        }
    }
}

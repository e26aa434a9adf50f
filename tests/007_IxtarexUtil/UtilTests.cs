/*
 * Covers the utility extensions and helpers: raw string bytes, ISO and epoch dates, ages, two-way
 * lookups, memoizing caches, array offsets and the edge-list address check. The edge-list test
 * swaps Geolocalization's static file hooks, so its result depends on those hooks and not on any
 * real file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
	public class ConvertAndDateTests
	{
		[Fact]
		public void StringBytesAreRawUtf16AndRoundTrip()
		{
			// Each char becomes two little-endian bytes, so a byte array of odd length cannot be
			// read back and throws.
			byte[] bytes = "ab".GetBytes();
			Assert.Equal(new byte[] { 97, 0, 98, 0 }, bytes);
			Assert.Equal("ab", bytes.GetString());
			Assert.Throws<ArgumentException>(() => new byte[] { 97, 0, 98 }.GetString());
		}

		[Fact]
		public void DatesConvertToAndFromIsoAndEpoch()
		{
			DateTime day = new DateTime(2020, 3, 4, 5, 6, 7, DateTimeKind.Utc);
			// The ISO form uses a space between date and time and a trailing Z for UTC, and text
			// that won't parse gives DateTime.MinValue.
			Assert.Equal("2020-03-04 05:06:07Z", day.ToISO8601());
			Assert.Equal(day, DateTimeUtil.FromISO8601(day.ToISO8601()));
			Assert.Equal(DateTime.MinValue, DateTimeUtil.FromISO8601("not a date"));
			Assert.Equal(day, DateTimeUtil.FromEpoch(day.ToEpoch()));
			// Epoch values count seconds, so 86400 is one day after midnight on 1 January 1970.
			Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), DateTimeUtil.FromEpoch(86400));
		}

		[Fact]
		public void AgeTurnsOnTheBirthdayAndNotTheDayBefore()
		{
			DateTime today = DateTime.Today;
			// A birth date one day later than ten years ago has not reached its tenth birthday, so
			// the age is 9, and a null date gives a null age.
			Assert.Equal(10, today.AddYears(-10).GetAge());
			Assert.Equal(9, today.AddYears(-10).AddDays(1).GetAge());
			Assert.Null(((DateTime?)null).GetAge());
		}
	}

	public class LookupTests
	{
		[Fact]
		public void BidirectionalLookupsGoBothWaysAndConvertersReportMissingMappings()
		{
			// Lookups go both ways; an unmapped key throws InvalidCastException, TryConvert
			// returns false, and duplicate values are refused because the reverse direction needs
			// them unique.
			var converter = new TypeConverter<int, string>(new Dictionary<int, string> { { 1, "one" }, { 2, "two" } });
			Assert.Equal("two", converter.Convert(2));
			Assert.Equal(1, converter.Convert("one"));
			Assert.Throws<InvalidCastException>(() => converter.Convert(3));
			int missing;
			Assert.False(converter.TryConvert("three", out missing));
			Assert.Throws<ArgumentException>(() => new BidirectionalDictionary<int, string>(new Dictionary<int, string> { { 1, "x" }, { 2, "x" } }));
		}

		[Fact]
		public void CachesCreateEachValueOnce()
		{
			int calls = 0;
			Func<int, int> square = Cache.Memoize<int, int>(k => { calls++; return k * k; });
			Assert.Equal(9, square(3));
			Assert.Equal(9, square(3));
			Assert.Equal(1, calls);

			var cache = new Cache<string, int>(k => k.Length);
			Assert.Equal(3, cache["abc"]);
			// A factory passed to Get is used only for a missing key, so "abc" keeps its cached 3.
			Assert.Equal(3, cache.Get("abc", k => 100));
			Assert.Equal(100, cache.Get("other", k => 100));

			// calls is still 1 here; only the first GetOrAdd(5) runs the factory and brings it to
			// 2, while the second returns the cached "5" without running "never".
			var concurrent = new ConcurrentCache<int, string>(k => { Interlocked.Increment(ref calls); return k.ToString(); });
			Assert.Equal("5", concurrent.GetOrAdd(5));
			Assert.Equal("5", concurrent.GetOrAdd(5, k => "never"));
			Assert.Equal(2, calls);
			concurrent.GetOrAdd(6);
			// Clean drops each entry whose value matches, leaving only key 6.
			concurrent.Clean(v => v == "5");
			Assert.Equal(new[] { 6 }, concurrent.Keys);
		}

		[Fact]
		public void ArrayRefsOffsetIntoTheSameArray()
		{
			int[] array = { 10, 20, 30 };
			// start + 1 points at index 1, so second[1] writes array[2].
			ArrayRef<int> start = array.Ref();
			ArrayRef<int> second = start + 1;
			second[1] = 31;
			Assert.Equal(31, array[2]);
			// Refs are equal when they share both the array and the offset, so a copy with the
			// same contents differs, and the end ref lies past the last element and is not valid.
			Assert.Equal(start, second - 1);
			Assert.NotEqual(start, new int[] { 10, 20, 30 }.Ref());
			Assert.False(array.EndRef().IsValid);
		}
	}

	public class GeolocalizationTests
	{
		[Fact]
		public void EdgeListMatchesTheFileRangesAndTheBuiltInOnes()
		{
			Geolocalization.FileExists = path => path == "Config/EdgeList.txt";
			Geolocalization.FileOpenRead = path => new MemoryStream(Encoding.UTF8.GetBytes("203.0.112.0/20 bad-range"));
			var geolocalization = new Geolocalization();
			Assert.True(geolocalization.IsInIxtarexEdgeList(IPAddress.Parse("203.0.127.1"), CancellationToken.None).Result);
			Assert.False(geolocalization.IsInIxtarexEdgeList(IPAddress.Parse("203.0.128.1"), CancellationToken.None).Result);
			Assert.True(geolocalization.IsInIxtarexEdgeList(IPAddress.Parse("127.0.0.1"), CancellationToken.None).Result);
			Assert.True(geolocalization.IsInIxtarexEdgeList(IPAddress.Parse("198.51.100.7"), "198.51.100.0/24", CancellationToken.None).Result);
			Assert.False(geolocalization.IsInIxtarexEdgeList(IPAddress.Parse("::1"), CancellationToken.None).Result);
		}
	}
}

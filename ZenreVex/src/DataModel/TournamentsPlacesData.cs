/*
 * Counts finishing places into twelve buckets and turns them into percentages of all recorded
 * places. AddPlace updates a bucket and TotalPlaces together, and every percentage property reads
 * through GetPlaceCount, so both paths put places above 10 into the last bucket.
 */
using System;
using Common;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Histogram of finishing places; index 0 is only reached by place 0.
	/// </summary>
	public class TournamentsPlacesData
	{
		// array of tournaments where you got 1st..10th and 11th and higher place
		// place number 1 corresponds to PlaceCounts[1], place number 2 to PlaceCounts[2] and so on
		public int[] PlaceCounts = new int[12];

		/// <summary>
		/// Counts every accepted place, including place 0, so the eleven percentage properties can
		/// sum to less than 100.
		/// </summary>
		public int TotalPlaces;

		public TournamentsPlacesData AddPlace(int place)
		{
			if (place < 0)
				throw new ArgumentException(string.Format("place can't be {0}", place));

			// Places 11, 12 and 40 all land in index 11.
			PlaceCounts[place < 11 ? place : 11]++;

			TotalPlaces++;

			return this;

		}

		public int GetPlaceCount(int place)
		{
			// Only AddPlace checks the sign, so a negative place here indexes outside the array
			// and throws.
			return PlaceCounts[place < 11 ? place : 11];
		}

		/// <summary>
		/// With 3 first places out of 8, this gives 3 / 8 * 100 = 37.5 before Rounded(1), and an
		/// empty histogram gives 0.
		/// </summary>
		public Double Places1st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(1)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places2st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(2)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places3st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(3)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places4st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(4)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places5st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(5)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places6st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(6)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places7st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(7)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places8st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(8)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places9st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(9)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places10st => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(10)) / TotalPlaces * 100.0).Rounded(1) : 0;
		public Double Places11Higher => TotalPlaces != 0 ? (Convert.ToDouble(GetPlaceCount(11)) / TotalPlaces * 100.0).Rounded(1) : 0;
	}
}

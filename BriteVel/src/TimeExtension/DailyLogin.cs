using System;
using System.Globalization;
using UnityEngine;

namespace TimeExtension
{
	/// <summary>
	/// Tells whether this launch falls on a later calendar day than the last one recorded. The day
	/// is kept in PlayerPrefs under "advTime", the key GameEventManager.DebugResetDate deletes to
	/// force a new day.
	/// </summary>
	public static class DailyLogin
	{
		private const string lastLoginKey = "advTime";
		private const string dateFormat = "yyyy-MM-dd";

		/// <summary>
		/// It is a new day when no day is stored yet, the stored text cannot be read, or today is
		/// later than the stored day. A clock set back to an earlier day is not a new day.
		/// </summary>
		/// <param name="saveDate">On a new day, store today, so later checks on the same day return false.</param>
		/// <param name="localTime">Count days on the device's clock; otherwise days change at midnight UTC.</param>
		public static bool isNewDay(bool saveDate, bool localTime)
		{
			DateTime today = localTime ? DateTime.Now.Date : DateTime.UtcNow.Date;

			bool newDay = true;
			if (PlayerPrefs.HasKey(lastLoginKey))
			{
				DateTime lastLogin;
				if (DateTime.TryParseExact(PlayerPrefs.GetString(lastLoginKey), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastLogin))
				{
					newDay = today > lastLogin;
				}
			}

			if (newDay && saveDate)
			{
				PlayerPrefs.SetString(lastLoginKey, today.ToString(dateFormat, CultureInfo.InvariantCulture));
				PlayerPrefs.Save();
			}

			return newDay;
		}
	}
}

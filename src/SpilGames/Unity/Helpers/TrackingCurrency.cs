/*
 * Plain fields for one currency in a wallet tracking event.
 */
using System;

namespace SpilGames.Unity.Helpers
{
	public class TrackingCurrency
	{
		//Members
		public String name;

		public int delta;

		public int currentBalance;

		public int type;
	}
}

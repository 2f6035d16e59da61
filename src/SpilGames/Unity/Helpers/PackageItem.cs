/*
 * Holds one store package item: an id, a type and a value, plus an optional promotional value that
 * overrides the original when present.
 */
using System;

namespace SpilGames.Unity.Helpers
{
	public class PackageItem
	{
		//Members
		private string id;

		private string type;

		private string originalValue;

		/// <summary>
		/// Null means no promotion; the constructor defaults it to null.
		/// </summary>
		private string promotionValue;
		
		//Constructors
		public PackageItem(string id, string type, string originalValue, string promotionValue = null)
		{
			this.id = id;
			this.type = type;
			this.originalValue = originalValue;
			this.promotionValue = promotionValue;
		}

		//Getters

		public String Id
		{
			get { return id; }
		}

		public String Type
		{
			get { return type; }
		}

		public String OriginalValue
		{
			get { return originalValue; }
		}

		public String PromotionValue
		{
			get { return promotionValue; }
		}

		public String GetRealValue ()
		{
			// The promotion value wins whenever it is non-null, so original "100" with promotion
			// "150" yields "150".
			return PromotionValue == null ? OriginalValue : PromotionValue;
		}

		public bool HasActivePromotion ()
		{
			// Only null counts as no promotion, so an empty promotion string still reports as
			// active.
			return PromotionValue != null;
		}
	}
}

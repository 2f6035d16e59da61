/*
 * Builds a shop package from item data: its id and one PackageItem per data entry. Through the
 * second constructor it also holds the promotion's discount label and each item's promoted value,
 * and HasActivePromotion then gives true.
 */
using System;
using System.Collections.Generic;

using SpilGames.Unity.Utils;

namespace SpilGames.Unity.Helpers
{
	public class Package
	{
		//Members
		private string id;

		private string promotionDiscountLabel;

		private bool activePromotion;

		private List<PackageItem> items = new List<PackageItem>();

		//Constructors
		public Package(string id, string discountLabel, List<PackageItemData> items)
		{
			this.id = id;
			// A null items list throws here; an empty one gives a package with no items.
			foreach (PackageItemData item in items)
			{
				this.items.Add(new PackageItem(item.id, item.type, item.value));
			}
		}

		/// <summary>
		/// Built only for a promotion that is running; each item carries the promotion's value for
		/// the same item id, when the promotion has one.
		/// </summary>
		public Package(string id, string discountLabel, List<PackageItemData> items, List<PackageItemData> promotionItems, string promotionDiscountLabel, string startTime, string endTime)
		{
			this.id = id;
			this.promotionDiscountLabel = promotionDiscountLabel;
			this.activePromotion = true;
			foreach (PackageItemData item in items)
			{
				// Items are matched by id; with no promotion list or no match the item gets no
				// promoted value, and a repeated id takes the first match.
				PackageItemData promotionItem = promotionItems == null ? null : promotionItems.Find(p => p.id == item.id);
				this.items.Add(new PackageItem(item.id, item.type, item.value, promotionItem == null ? null : promotionItem.value));
			}
		}

		//Getters

		public String Id
		{
			get { return id; }
		}

		public List<PackageItem> Items
		{
			get { return items; }
		}

		public String PromotionDiscountLabel
		{
			get { return promotionDiscountLabel; }
		}

		public bool HasActivePromotion ()
		{
			return activePromotion;
		}
	}
}

/*
 * Turns raw package data into Package objects. Promotion items, label and time window are attached
 * only when three things hold: the package is flagged for promotion, Spil returns promotion JSON
 * for its id, and the current local time falls inside that promotion's window. Every other package
 * is built from its base data alone. GetPackageById then finds packages by id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SpilGames.Unity.Utils;

namespace SpilGames.Unity.Helpers
{
	public class PackagesHelper
	{
		//Members
		public List<Package> Packages;

		//Constructors
		public PackagesHelper (List<PackageData> packages)
		{
			Packages = new List<Package>();
			int active = 0;
			// A null input leaves Packages as an empty list.
			if (packages != null)
			{
				foreach (PackageData packageData in packages)
				{
					if (packageData.hasPromotion)
					{
						String jsonPromotion = Spil.Instance.getPromotion(packageData.packageId);
						if (!string.IsNullOrEmpty(jsonPromotion))
						{
							PromotionData promotionData = JsonHelper.getObjectFromJson<PromotionData>(jsonPromotion);

							// Local time is compared with the parsed start and end, both
							// inclusive, so a promotion ending at 18:00 still applies at exactly
							// 18:00.
							DateTime dateNow = DateTime.Now;
							
							if (dateNow >= promotionData.startTime && dateNow <= promotionData.endTime)
							{
								active++;
								// Start and end are passed as strings formatted with the current
								// culture.
								Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items, promotionData.items, promotionData.discountLabel, promotionData.startTime.ToString(), promotionData.endTime.ToString()));
							}
							else
							{
								Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
							}
						}
						else
						{
							// Empty or missing promotion JSON falls back to the base package, like
							// an out-of-window promotion.
							Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
						}
					}
					else
					{
						Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
					}
				}
			}
		}

		public Package GetPackageById (string packageId)
		{
			// Returns null when no package matches; with repeated ids the first in list order
			// wins.
			return Packages.FirstOrDefault (a => a.Id.Equals (packageId));
		}
	}
}

// Stand-in for the SpilGames SDK's data types (SpilGames.Unity.Utils): the fields the scripts read.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpilGames.Unity.Utils
{
	public enum enumAdType
	{
		Reward
	}

	public static class JsonHelper
	{
		public static T getObjectFromJson<T> (string json)
		{
			return JsonConvert.DeserializeObject<T> (json);
		}
	}

	public class PackageItemData
	{
		public string id;
		public string type;
		public string value;
	}

	public class PackageData
	{
		public string packageId;
		public string discountLabel;
		public bool hasPromotion;
		public List<PackageItemData> items;
	}

	public class PromotionData
	{
		public string discountLabel;
		public DateTime startTime;
		public DateTime endTime;
		public List<PackageItemData> items;
	}

	public class SpilAdFinishedResponse
	{
		public Reward reward;

		public class Reward
		{
			public int reward;
		}
	}

	public class PushNotificationRewardResponse
	{
		public Data data;

		public class Data
		{
			public EventData eventData;
		}

		public class EventData
		{
			public int reward;
		}
	}
}

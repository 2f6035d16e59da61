// Stand-in for the SmartLocalization library: LanguageManager reads the game's strings for a
// language from Resources/Localization/<code>.json beside the game.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager s_instance;

		Dictionary<string, string> m_texts = new Dictionary<string, string> ();

		public static LanguageManager Instance {
			get {
				if (s_instance == null) {
					s_instance = new LanguageManager ();
					s_instance.ChangeLanguage ("en");
				}
				return s_instance;
			}
		}

		/// <summary>
		/// A language with no strings keeps the one in use.
		/// </summary>
		public void ChangeLanguage (string languageCode)
		{
			string path = Path.Combine (System.AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".json");
			if (File.Exists (path))
				m_texts = JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (path));
		}

		/// <summary>
		/// A key with no string gives null, which a Text shows as nothing.
		/// </summary>
		public string GetTextValue (string key)
		{
			string text;
			return m_texts.TryGetValue (key, out text) ? text : null;
		}
	}
}

/*
 * Loads a tab-separated table of translated strings from a Resources text asset into one cue
 * dictionary per supported language, and answers lookups from the language set as current. Init
 * must run after OnSpawn, which fills the device-language mapping. Init loads the table, then
 * picks the profile's saved language, or the device language if none is saved, and falls back to
 * English. SetLanguage swaps the active dictionary and raises OnLanguageChanged. A lookup that
 * misses in the current language falls back to English, and Get without tags finally returns the
 * key itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
	public class Localization:BaseObj
	{
		public enum PseudoLanguage
		{
			Unknown, English, Russian, SpanishLAT, SpanishUA, PortugueseEU, PortugueseBR, French, German, Japanese, Korean, ChineseTW, ChineseCN
		}

        public delegate void LocalizationHandler();

        private sealed class LangData
		{
			public int index;
			public Dictionary<String, CueData> cues = new Dictionary<string, CueData> ();
			public PseudoLanguage sysLang;

			public LangData (int index, PseudoLanguage lang)
			{
				this.index = index;
				this.sysLang = lang;
			}
		}

		private sealed class CueData
		{
			public String key, value;

			public CueData (String _key, String _value)
			{
				key = _key;
				value = _value;
			}
		}

		/// <summary>
		/// Maps device languages to supported ones; filled in OnSpawn. InitLang treats any device
		/// language absent here as English.
		/// </summary>
		private Dictionary<SystemLanguage, PseudoLanguage> conformity = new Dictionary<SystemLanguage, PseudoLanguage>();

		/// <summary>
		/// Paired by position with languages: GetLocale reads the entry at the same index, so the
		/// two lists must keep the same length and order.
		/// </summary>
		public readonly List<String> locales = new List<string>
		{
			"en",
			"ru",
			"es-eu",
			"es-la",
			"pt-eu",
			"pt-br",
			"fr",
			"de",
			"ja",
			"ko",
			"zh-s",
			"zh-t",
		};

		/// <summary>
		/// This order also fixes the table's column order: column j+1 of each row belongs to the
		/// language at index j, and that index is what GetIndex returns.
		/// </summary>
		public readonly List<PseudoLanguage> languages = new List<PseudoLanguage>()
		{
			PseudoLanguage.English,
			PseudoLanguage.Russian,
			PseudoLanguage.SpanishUA,
			PseudoLanguage.SpanishLAT,
			PseudoLanguage.PortugueseEU,
			PseudoLanguage.PortugueseBR,
			PseudoLanguage.French,
			PseudoLanguage.German,
			PseudoLanguage.Japanese,
			PseudoLanguage.Korean,
			PseudoLanguage.ChineseCN,
			PseudoLanguage.ChineseTW,
		};

		public List<PseudoLanguage> Languages
		{
			get
			{
				return languages;
			}
		}

		private PseudoLanguage currentLang;
		public PseudoLanguage CurrentLang
		{
			get
			{
				return currentLang;
			}
		}

		private const string TAG = "%tag";

		protected override void OnSpawn ()
		{
			base.OnSpawn ();
			conformity.Add (SystemLanguage.English, PseudoLanguage.English);
			conformity.Add (SystemLanguage.Russian, PseudoLanguage.Russian);
			conformity.Add (SystemLanguage.Spanish, PseudoLanguage.SpanishUA);
			conformity.Add (SystemLanguage.Portuguese, PseudoLanguage.PortugueseEU);
			conformity.Add (SystemLanguage.French, PseudoLanguage.French);
			conformity.Add (SystemLanguage.German, PseudoLanguage.German);
			conformity.Add (SystemLanguage.Japanese, PseudoLanguage.Japanese);
			conformity.Add (SystemLanguage.Korean, PseudoLanguage.Korean);
			conformity.Add (SystemLanguage.Chinese, PseudoLanguage.ChineseTW);
		}

		public void Init()
		{
			// Load reads the asset before returning, so langs is filled before InitLang looks a
			// language up; the callback has nothing left to do.
			Load ("localization", ()=>
			{
			});

			PseudoLanguage saved = Boot.Data.Profile.lang;
			if (saved != PseudoLanguage.Unknown)
			{
				InitLang(saved);
			}
			else
			{
				InitLang (Application.systemLanguage);
			}
		}

		public void InitLang(SystemLanguage lang)
		{
			if (!conformity.ContainsKey (lang))
			{
				lang = SystemLanguage.English;
			}

			InitLang (conformity [lang]);
		}

		public void InitLang(PseudoLanguage lang)
		{
			// Any value not in languages, such as Unknown, becomes English.
			if (!languages.Contains (lang))
			{
				lang = Localization.PseudoLanguage.English;
			}

			SetLanguage (lang);

			Boot.Data.SetLanguage (lang);

		}

        public event LocalizationHandler OnLanguageChanged = delegate { };

        private Dictionary<PseudoLanguage, LangData> langs = new Dictionary<Localization.PseudoLanguage, Localization.LangData>();
        private LangData lang;

        public PseudoLanguage GetLanguage()
		{
			return lang.sysLang;
		}

		public int GetIndex(PseudoLanguage lang)
		{
			return langs [lang].index;
		}

		public string GetLocale(PseudoLanguage lang)
		{
			return locales[languages.IndexOf(lang)];
		}

		public void SetLanguage(PseudoLanguage newLang)
		{
			currentLang = newLang;

            // Throws KeyNotFoundException if Load has not put this language into langs.
            lang = langs [newLang];

            if(OnLanguageChanged != null)
            {
                OnLanguageChanged();
            }

        }

		public bool Has(string key)
		{
			return lang.cues.ContainsKey (key);
		}

		/// <summary>
		/// A key missing from the current language takes its English value. A key found in
		/// neither language leaves a null in its slot.
		/// </summary>
		public List<string> GetArray(string[] key)
		{
			List<string> array = new List<string>(new string[key.Length]);
			for (int i = 0; i < key.Length; i++)
			{
				CueData data;

				if (lang.cues.TryGetValue(key[i],out data))
				{
					array[i] = data.value;
				}
				else if (langs.ContainsKey(PseudoLanguage.English))
				{
					LangData enLang = langs [PseudoLanguage.English];
					if (enLang != null && enLang.cues != null)
					{
						if (enLang.cues.TryGetValue (key [i],out data))
						{
							array[i] = data.value;
						}
					}
				}
			}
			return array;
		}

		public String Get(String key)
		{
			CueData data;

			if (lang.cues.TryGetValue(key,out data))
			{
				return data.value;
			}

			Debug.LogError ("Get key 1" + key);

			if (langs.ContainsKey (PseudoLanguage.English))
			{
				Debug.LogError ("Get key 2" + key);
				LangData enLang = langs [PseudoLanguage.English];
				if (enLang != null && enLang.cues != null)
				{
					if (enLang.cues.TryGetValue (key,out data))
					{
						return data.value;
					}
					
				}
			}

			// With no match in either language the key itself is returned, so a missing text shows
			// up as its key.
			return key;
		}

		public string Get(string key, params String[] tags)
		{
			// Unlike Get(key), this has no English or key fallback: a key missing from the current
			// language throws KeyNotFoundException.
			string final = lang.cues [key].value;

			// Tags are replaced last to first because %tag is a prefix of %tag2, %tag3 and so on.
			// With tags {a, b, c}, %tag3 becomes c, %tag2 becomes b and only then %tag becomes a.
			// Going forward instead, %tag would first turn %tag2 into a2.
			for (var i = tags.Length - 1; i >= 0; i--)
			{
				String str = (i != 0) ? TAG + (i + 1) : TAG;
                final = final.Replace(str, tags[i]);
			}
			return final;

		}

		public void Load(String locPath, System.Action callback)
		{
            TextAsset txt = Resources.Load<TextAsset> (locPath);
            if (txt == null)
			{
				// If the asset is missing, langs and lang keep what they held before, and the
				// callback still runs.
				Debug.Log ("Localization Load Failed :: can't load file " + locPath);
				callback();
				return;
			}

			string text = txt.text;
			Resources.UnloadAsset (txt);

			// Each load rebuilds every language dictionary from scratch and resets the current
			// language to the first one, English.
			langs.Clear ();
			int index = 0;
			foreach(PseudoLanguage lang in this.languages)
			{
				langs.Add (lang, new LangData(index, lang));
				index++;
			}

			lang = langs[languages[0]];

			String[] lines = text.Split('\n');

			for (var i = 1; i < lines.Length; i++)
			{
				// Row 0 is a header and is skipped. Trim also removes a trailing carriage return
				// before the row is split into cells.
				String[] cells = lines [i].Trim ().Split('\t');

				if (cells.Length == 0)
				{
					continue;
				}

				string key = cells[0];

				// Caps the columns at one key plus one per language. A row with a key and two
				// values gives cues to English and Russian only, and the other languages then fall
				// back to English for that key. A key repeated in a later row makes Dictionary.Add
				// throw.
				int min = Math.Min(cells.Length, languages.Count + 1);
                for (var j = 1; j < min; j++)
				{
                    CueData cueData = new CueData(key, cells[j]);
                    langs[languages[j - 1]].cues.Add(key, cueData);
				}
			}

			callback();
		}
    }
}

// Stand-in for I2 Localization's LocalizationManager and ScriptLocalization (the library is not available here).
// Terms come from Resources/Localization.tsv beside the Game assembly: a header "Key<TAB>Language..." then one term a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string[] languages;
		static Dictionary<string, string[]> terms;
		static int current = 1;

		static void Load()
		{
			if (terms != null) return;
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.tsv"));
			languages = lines[0].Split('\t');
			terms = new Dictionary<string, string[]>();
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				if (cells[0].Length > 0) terms[cells[0]] = cells;
			}
		}

		// With allowDiscardingRegion, "English (Canada)" finds "English".
		static int Find(string language, bool allowDiscardingRegion)
		{
			Load();
			int i = Array.IndexOf(languages, language, 1);
			int cut = language.IndexOf(" (");
			if (i < 0 && allowDiscardingRegion && cut > 0) i = Array.IndexOf(languages, language.Substring(0, cut), 1);
			return i;
		}

		public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true)
		{
			if (terms == null && !initialize) return false;
			return Find(language, allowDiscardingRegion) > 0;
		}

		public static string CurrentLanguage
		{
			get { Load(); return languages[current]; }
			set
			{
				int i = Find(value, true);
				if (i > 0) current = i;
			}
		}

		internal static string GetTranslation(string term)
		{
			Load();
			string[] cells;
			if (terms.TryGetValue(term, out cells) && current < cells.Length && cells[current].Length > 0) return cells[current];
			// A term with no entry, or with an empty cell for the current language, gives the term
			// itself here, while I2 Localization's GetTranslation gives null for it.
			return term;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTranslation(term);
		}
	}
}

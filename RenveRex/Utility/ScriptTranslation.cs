/*
 * Pairs a translation text with a ScriptTranslationType; both are mutable properties whose setters
 * store any value, null included, without checks.
 */
namespace RenveRex.Utility
{
	public class ScriptTranslation
	{
		private ScriptTranslationType type;
		private string translation = string.Empty;

		public ScriptTranslation(string englishCaption, string language, ScriptTranslationType type)
		{
			// Format is "[caption]=[language]"; setting Translation later replaces the whole text.
			translation = "[" + englishCaption + "]=[" + language + "]";
			this.type = type;
		}

		public string Translation
		{
			get
			{
				return translation;
			}
			set
			{
				translation = value;
			}
		}

		/// <summary>
		/// Changing Type leaves the translation text as it was, so the two are not kept in step.
		/// </summary>
		public ScriptTranslationType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
	}
}

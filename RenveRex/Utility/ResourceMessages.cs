/*
 * Looks up user-facing text in compiled resource tables and returns an empty string for a missing
 * key. The static LanguageCode is shared by the whole process. Every branch reads the en_us
 * resources, so the code's value only appears in the fallback texts. The Message overload with a
 * type, and MessageExplanation, route by type name to the Error, Warning, Info, Reason or
 * Resolution tables.
 */
using RenveRex.Utility.Messages;
using RenveRex.Utility.Messages.en_us;
using System.Resources;

namespace RenveRex.Utility
{
	public class ResourceMessages
	{
		/// <summary>
		/// Static, so one assignment changes the messages for every caller.
		/// </summary>
		private static string _languageCode = "1033";

		public static string LanguageCode
		{
			get { return _languageCode; }
			set { _languageCode = value; }
		}

		/// <summary>
		/// Each case and the default perform the same lookup, so the result depends only on
		/// messageName. A call with one argument, or with a bool second argument, binds here rather
		/// than to the (string, string) overload.
		/// </summary>
		public static string Message(string messageName, bool withMessageName = true)
		{
			switch (LanguageCode)
			{
				case "1050":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1029":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1030":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "2067":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1043":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "2057":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1033":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1061":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1035":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1036":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1031":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1040":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1045":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "2070":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1051":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1060":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "3098":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "2074":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1034":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				case "1053":
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
				default:
					return GetMessage(Messages.Messages_en_us.ResourceManager, messageName);
			}
		}

		/// <summary>
		/// messageType is compared case-sensitively. "ERROR", "WARNING" and "INFO" pick their
		/// tables. Any other value, including "error", returns a fallback text naming LanguageCode
		/// instead of an empty string.
		/// </summary>
		public static string Message(string messageCode, string messageType)
		{
			switch (LanguageCode)
			{
				case "1033":
					if (messageType == "ERROR")
						return GetMessage(Messages.en_us.Error.ResourceManager, messageCode);
					break;
				default:
					if (messageType == "ERROR")
						return GetMessage(Messages.en_us.Error.ResourceManager, messageCode);
					break;
			}

			if (messageType == "WARNING")
				return GetMessage(Messages.en_us.Warning.ResourceManager, messageCode);
			else if (messageType == "INFO")
				return GetMessage(Messages.en_us.Info.ResourceManager, messageCode);
			else
				return "No resource found for language code " + LanguageCode;
		}

		/// <summary>
		/// "REASON" reads the Reason table and "RESOLUTION" reads the Resolution table. Any other
		/// type returns the fallback text.
		/// </summary>
		public static string MessageExplanation(string messageCode, string messageType)
		{
			switch (LanguageCode)
			{
				case "1033":
					if (messageType == "REASON")
						return GetMessage(Messages.en_us.Reason.ResourceManager, messageCode);
					break;
				default:
					if (messageType == "REASON")
						return GetMessage(Messages.en_us.Reason.ResourceManager, messageCode);
					break;
			}

			if (messageType == "RESOLUTION")
				return GetMessage(Messages.en_us.Resolution.ResourceManager, messageCode);
			else
				return "No reason or resolution found for language code " + LanguageCode;
		}

		/// <summary>
		/// ResourceManager.GetString returns null for an unknown key; the ?? turns that into "", so
		/// a missing key never reaches callers as null.
		/// </summary>
		private static string GetMessage(ResourceManager resMngr, string messageName)
		{
			return resMngr.GetString(messageName) ?? "";
		}

		public static string PackageDescription(string code)
		{
			return PackageDescriptions.ResourceManager.GetString(code) ?? "";
		}
	}
}

/*
 * Matches names against masks where '?' stands for one character and '*' for any run of
 * characters. Wrap turns text with no wildcard into a containment mask, and Match walks text and
 * mask together, keeping one retry point after the last star.
 */
using System;

namespace Ixvetra
{
	internal static class Wildcard
	{
		public static Char[] Chars = new Char[] { AnyChar, AnyString };
		public const Char AnyChar = '?';
		public const Char AnyString = '*';

		public static Boolean IsMask(String text)
		{
			// An empty string counts as a mask, so Wrap leaves it empty and Match then accepts
			// every text.
			return text == String.Empty || text.IndexOfAny(Wildcard.Chars) != -1;
		}

		public static String Wrap(String text)
		{
			return Wildcard.IsMask(text) ? text : AnyString + text + AnyString;
		}

		public static Boolean Match(String text, String mask)
		{
			if (mask == String.Empty || mask == text)
				return true;

			// The extra slot holds '\0', which ends each walk below.
			Char[] text_chars = new Char[text.Length + 1];
			Char[] mask_chars = new Char[mask.Length + 1];
			text.CopyTo(0, text_chars, 0, text.Length);
			mask.CopyTo(0, mask_chars, 0, mask.Length);

			Int32 t = 0;
			Int32 m = 0;

			// Before the first star, characters must be equal exactly; after it, letters compare
			// ignoring case.
			for (; t < text.Length && mask_chars[m] != AnyString; t++, m++)
			{
				if (mask_chars[m] != text_chars[t] && mask_chars[m] != AnyChar)
					return false;
			}

			Int32 matchText = 0;
			Int32 matchMask = 0;

			while (true)
			{
				if (text_chars[t] == '\0')
				{
					while (mask_chars[m] == AnyString)
						m++;
					
					if (mask_chars[m] != '\0')
						return false;
					else
						return true;
				}

				if (mask_chars[m] == AnyString)
				{
					m++;
					if (mask_chars[m] == 0)
						return true;
					
					matchMask = m;
					matchText = t+1;
				}
				else
				{
					if (Char.ToLower(mask_chars[m]) == Char.ToLower(text_chars[t]) || mask_chars[m] == AnyChar)
					{
						m++;
						t++;
					}
					else
					{
						// On a mismatch the last star takes one more text character: with mask
						// "a*c" and text "abc", 'b' fails against 'c', then 'c' matches from t =
						// 2.
						m = matchMask;
						t = matchText++;
					}
				}
			}
		}
	}
}

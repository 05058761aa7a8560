/*
 * Turns a style's TimeFormat into the clock text: %y year, %m month, %d day, %th hour (0-23), %tm
 * minute, %ts second. Digits between % and the token are a width the number is padded to with
 * zeros, so %02m gives 07 in July. Everything else, newlines and unknown % sequences included, is
 * copied as written.
 */
using System;
using System.Text;

namespace OokiiTokei
{
	public static class ClockFormatter
	{
		/// <summary>
		/// The two-letter tokens come first so that %tm is not read as %t followed by text.
		/// </summary>
		private static readonly (string Token, Func<DateTime, int> Part)[] Tokens =
		{
			("th", t => t.Hour), ("tm", t => t.Minute), ("ts", t => t.Second),
			("y", t => t.Year), ("m", t => t.Month), ("d", t => t.Day)
		};

		public static string Format(string format, DateTime time)
		{
			var text = new StringBuilder();
			int i = 0;
			while (i < format.Length)
			{
				if (format[i] != '%') { text.Append(format[i++]); continue; }

				int end = i + 1;
				while (end < format.Length && char.IsAsciiDigit(format[end])) end++;
				string width = format.Substring(i + 1, end - i - 1);

				var match = Array.Find(Tokens, t => string.CompareOrdinal(format, end, t.Token, 0, t.Token.Length) == 0);
				if (match.Token == null)
				{
					// Not a token: the % and its digits stay as written, and the loop goes on.
					text.Append(format, i, end - i);
					i = end;
					continue;
				}

				text.Append(match.Part(time).ToString().PadLeft(width.Length > 0 ? int.Parse(width) : 0, '0'));
				i = end + match.Token.Length;
			}
			return text.ToString();
		}
	}
}

/*
 * Fetches an IP-lookup web page and scrapes the caller's IP, country code, country, state and city
 * into static fields. Each getter calls Init while its field is null and returns at once. Because
 * the request is asynchronous, early reads return null, and each such read starts another request.
 * No error callback is passed, so a failed request leaves the fields null.
 */
using System.Text.RegularExpressions;

namespace NorvaDex.Utils
{
	public sealed class IPUtil
	{
		private static string ip;
		private static string countryCode;
		private static string country;
		private static string state;
		private static string city;

		private IPUtil() {}

		public static void Init()
		{
			HttpUtil.GET("http://www.ip-adress.com/ip_tracer/", result =>
			{
				// Keeps only the text from the info table cell up to the end of that table, with
				// CRLF pairs removed.
				result = result.Substring(result.IndexOf("<td id=\"ipinfo\" style=\"padding-right:10px;vertical-align:top;width:380px\">"));
				result = result.Remove(result.IndexOf("</table>")).Replace("\r\n", string.Empty);
				// Splitting on the header-to-data boundary makes each label cell be followed by
				// the cell holding its value.
				string[] cells = Regex.Split(result, "</th><td>", RegexOptions.IgnoreCase);
				string cell = null;
				for (int i = 0; i < cells.Length; i++)
				{
					cell = cells[i];
					if (cell.IndexOf("My IP address [<a href=\"/host/\" target=\"_self\"") >= 0)
					{
						cell = cells[i + 1];
						cell = cell.Remove(cell.IndexOf("</span>"));
						// The IP value sits inside a tag, so the text between the closing '">' and
						// '</span>' is kept.
						ip = cell.Substring(cell.IndexOf("\">") + 2).Trim();
					}
					if (cell.IndexOf("My IP country code:") >= 0)
					{
						// Only the first two characters of the value cell are kept.
						countryCode = cells[i + 1].Substring(0, 2).Trim();
					}
					else if (cell.IndexOf("My IP address state:") >= 0)
					{
						cell = cells[i + 1];
						state = cell.Remove(cell.IndexOf("</td>")).Trim();
					}
					else if (cell.IndexOf("My IP address country:") >= 0)
					{
						cell = cells[i + 1];
						cell = cell.Remove(cell.IndexOf("</td>"));
						country = cell.Substring(cell.IndexOf("\">") + 2).Trim();
					}
					else if (cell.IndexOf("My IP address city:") >= 0)
					{
						cell = cells[i + 1];
						city = cell.Remove(cell.IndexOf("</td>")).Trim();
					}
				}
			}, null);
		}

		public static string IP_Address
		{
			get
			{
				if (ip == null)
					Init();
				return ip;
			}
		}

		public static string CountryCode
		{
			get
			{
				if (countryCode == null)
					Init();
				return countryCode;
			}
		}

		public static string Country
		{
			get
			{
				if (country == null)
					Init();
				return country;
			}
		}

		public static string State
		{
			get
			{
				if (state == null)
					Init();
				return state;
			}
		}

		public static string City
		{
			get
			{
				if (city == null)
					Init();
				return city;
			}
		}
	}
}

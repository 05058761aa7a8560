/*
 * The contents of settings.json beside the executable: the name of the style shown at exit, which
 * the next start applies again.
 */
namespace OokiiTokei
{
	public class AppSettings
	{
		public string LastStyleName { get; set; } = "";
	}
}

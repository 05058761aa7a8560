/*
 * One clock look, stored as Styles/NAME.json. Colours, weight and font style are kept as the text
 * that ColorConverter, BrushConverter, FontWeightConverter and FontStyleConverter parse back. The
 * defaults are the StyleEditor's fallbacks, so a file missing a value still applies.
 */
namespace OokiiTokei
{
	public class ClockStyle
	{
		public string StyleName { get; set; } = "";
		public double WindowLeft { get; set; } = 100;
		public double WindowTop { get; set; } = 100;
		public double WindowWidth { get; set; } = 400;
		public double WindowHeight { get; set; } = 200;
		public string BackgroundImageName { get; set; } = "";
		public string TimeFormat { get; set; } = "%y/%02m/%02d %02th:%02tm:%02ts";
		public double TextOffsetX { get; set; }
		public double TextOffsetY { get; set; }
		public string FontFamily { get; set; } = "Segoe UI";
		public double FontSize { get; set; } = 48;
		public string FontColor { get; set; } = "#FF000000";
		public string FontWeight { get; set; } = "Normal";
		public string FontStyle { get; set; } = "Normal";
		public bool HasShadow { get; set; }
		public string ShadowColor { get; set; } = "#FF000000";
		public double ShadowBlurRadius { get; set; } = 5;
		public double ShadowDepth { get; set; } = 3;
		public double ShadowDirection { get; set; } = 315;
		public double ShadowRotationSpeed { get; set; }
	}
}

/*
 * Checks ClockFormatter's zero padding, unpadded tokens and kept literal text on fixed times.
 */
using System;
using OokiiTokei;
using Xunit;

public class ClockFormatterTests
{
	[Fact]
	public void DefaultStyleFormatGivesDateAndTimeOnTwoLines()
	{
		var time = new DateTime(2026, 7, 5, 9, 3, 8);
		Assert.Equal("2026/07/05\n09:03:08", ClockFormatter.Format("%y/%02m/%02d\n%02th:%02tm:%02ts", time));
	}

	[Fact]
	public void WidthPadsUnpaddedFieldsStayAndOtherTextIsKept()
	{
		var time = new DateTime(2026, 7, 5, 21, 3, 8);
		// %4ts turns second 8 into 0008, while %x, %3q and the bare % signs match no token and
		// stay as written.
		Assert.Equal("5日 7月 21時3分 0008 2026年 %x %3q 100% %", ClockFormatter.Format("%d日 %m月 %th時%tm分 %4ts %y年 %x %3q 100% %", time));
	}
}

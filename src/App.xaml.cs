using System.Windows;

namespace OokiiTokei
{
	public partial class App : Application
	{
	}
}

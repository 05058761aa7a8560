/*
 * Runs a borderless transparent clock whose text is redrawn every second by ClockFormatter from
 * the current format string, and whose look comes from ClockStyle JSON files in a Styles folder
 * beside the executable. On startup it creates the folders, builds the tray menu, reads
 * settings.json and applies the last used style, or creates DefaultStyle when the folder is empty.
 * A style is applied by pushing each ClockStyle value into the window and its text. A style is
 * saved by reading the live controls back into a new ClockStyle, so the UI itself is the shared
 * state. _styleFiles and _currentStyleIndex tie the mouse wheel, the save commands and the editor
 * to one file name, and exit records that name before shutting down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
using Microsoft.Win32;

namespace OokiiTokei
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// HKCU Run key: a value named AppName that holds the quoted executable path makes Windows
		/// start the clock at sign-in.
		/// </summary>
		private const string StartupRegistryKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
		private const string AppName = "OokiiTokei";

		/// <summary>
		/// All three paths hang off the executable's folder, so settings, styles and images stay
		/// with the program and need write access there.
		/// </summary>
		private readonly string _settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
		private readonly string _stylesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Styles");
		private readonly string _imagesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images");

		private AppSettings _appSettings = new AppSettings();
		/// <summary>
		/// Style names without ".json", in the order Directory.GetFiles returned them;
		/// _currentStyleIndex indexes into this list and can be -1 after a lookup that found
		/// nothing.
		/// </summary>
		private List<string> _styleFiles = new List<string>();
		private Forms.NotifyIcon _notifyIcon = null!;
		private Forms.ToolStripMenuItem _trayStartupItem = null!;
		private Forms.ToolStripMenuItem _trayVisibleItem = null!;

		private int _currentStyleIndex;
		private string _currentBackgroundImageName = "";
		/// <summary>
		/// Format used before any style is applied; ApplyStyleToUI replaces it with the style's
		/// TimeFormat.
		/// </summary>
		private string _currentFormat = "%y/%02m/%02d %02th:%02tm:%02ts";
		private DispatcherTimer? _timer;
		
		/// <summary>
		/// Kept apart from the effect's Direction so the rotation timer can step it; the speed is
		/// in units where 1 means 0.1 degree per 33 ms tick.
		/// </summary>
		private double _currentShadowDirection = 0;
		private double _currentShadowSpeed = 0;
		private DispatcherTimer? _shadowRotationTimer;

		public MainWindow()
		{
			InitializeComponent();

			PrepareDirectories();
			SetupNotifyIcon();
			// Order matters: the shadow timer must exist before InitializeStyle, because
			// ApplyStyleToUI starts it through a null-conditional call and would silently skip a
			// missing timer.
			InitShadowRotationTimer();
			InitializeStyle();
			UpdateStartupMenuItem();
			StartClock();
		}

		private void PrepareDirectories()
		{
			if (!Directory.Exists(_stylesDirectory)) Directory.CreateDirectory(_stylesDirectory);
			if (!Directory.Exists(_imagesDirectory)) Directory.CreateDirectory(_imagesDirectory);
		}

		private void SetupNotifyIcon()
		{
			_notifyIcon = new Forms.NotifyIcon();
			try
			{
				// An empty or unusable process path makes ExtractAssociatedIcon throw, and the
				// generic application icon is used instead.
				_notifyIcon.Icon = Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath ?? "");
			}
			catch
			{
				_notifyIcon.Icon = Drawing.SystemIcons.Application;
			}

			_notifyIcon.Text = "大きい時計";
			_notifyIcon.Visible = true;
			_notifyIcon.DoubleClick += (s, e) => ShowAndActivate();

			var trayMenu = new Forms.ContextMenuStrip();
			_trayVisibleItem = new Forms.ToolStripMenuItem("表示") { CheckOnClick = true, Checked = true };
			_trayVisibleItem.Click += (s, e) => UpdateVisibility(_trayVisibleItem.Checked);
			trayMenu.Items.Add(_trayVisibleItem);
			
			trayMenu.Items.Add(new Forms.ToolStripSeparator());
			// Tray items reuse the window's WPF click handlers; a new RoutedEventArgs is passed
			// only to fit the signature, because those handlers never read it.
			trayMenu.Items.Add("スタイルを上書き保存", null, (s, e) => OverwriteStyle_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add("新しいスタイルとして保存", null, (s, e) => SaveAsNewStyle_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add(new Forms.ToolStripSeparator());
			trayMenu.Items.Add("スタイル編集", null, (s, e) => OpenStyleEditor_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add("スタイルフォルダを開く", null, (s, e) => OpenStylesFolder_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add("画像フォルダを開く", null, (s, e) => OpenImagesFolder_Click(s, new RoutedEventArgs()));

			trayMenu.Items.Add(new Forms.ToolStripSeparator());
			// The tray's startup entry copies its check state into StartupMenuItem first, because
			// Startup_Click chooses between writing and deleting the Run value from
			// StartupMenuItem.IsChecked, not from its sender.
			_trayStartupItem = new Forms.ToolStripMenuItem("スタートアップに登録") { CheckOnClick = true };
			_trayStartupItem.Click += (s, e) => {
				if (StartupMenuItem != null) {
					StartupMenuItem.IsChecked = _trayStartupItem.Checked;
					Startup_Click(s, new RoutedEventArgs());
				}
			};
			trayMenu.Items.Add(_trayStartupItem);
			trayMenu.Items.Add(new Forms.ToolStripSeparator());
			trayMenu.Items.Add("説明書", null, (s, e) => OpenManual_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add("お読みください", null, (s, e) => OpenReadme_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add("バージョン情報", null, (s, e) => ShowVersionInfo_Click(s, new RoutedEventArgs()));
			trayMenu.Items.Add(new Forms.ToolStripSeparator());
			trayMenu.Items.Add("終了する", null, (s, e) => Exit_App());
			_notifyIcon.ContextMenuStrip = trayMenu;
		}

		private void ShowAndActivate()
		{
			UpdateVisibility(true);
		}

		/// <summary>
		/// The single place that shows or hides the window, so the window's and the tray's 表示
		/// checks stay in step whichever menu or mouse action was used.
		/// </summary>
		private void UpdateVisibility(bool isVisible)
		{
			if (isVisible)
			{
				Show();
				WindowState = WindowState.Normal;
				Activate();
			}
			else
			{
				Hide();
			}

			if (VisibleMenuItem != null) VisibleMenuItem.IsChecked = isVisible;
			if (_trayVisibleItem != null) _trayVisibleItem.Checked = isVisible;
		}

		private void ToggleVisibility_Click(object sender, RoutedEventArgs e)
		{
			UpdateVisibility(VisibleMenuItem.IsChecked);
		}

		/// <summary>
		/// A middle-button press hides the window, leaving the right button to the context menu;
		/// the tray icon's double-click or its 表示 item brings it back through UpdateVisibility.
		/// </summary>
		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
			{
				UpdateVisibility(false);
			}
		}

		private void InitShadowRotationTimer()
		{
			// 33 ms gives roughly 30 direction updates per second; only ApplyStyleToUI starts it,
			// for a shadowed style with nonzero speed.
			_shadowRotationTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(33) };
			_shadowRotationTimer.Tick += (s, e) => UpdateShadowRotation();
		}

		private void InitializeStyle()
		{
			// Settings are loaded before the list so LastStyleName can be matched. When that name
			// is not found but files exist, _currentStyleIndex keeps its default 0, which matches
			// the first file loaded below.
			LoadAppSettings();

			RefreshStyleList();
			string lastStyle = _appSettings.LastStyleName;

			if (_styleFiles.Contains(lastStyle))
			{
				_currentStyleIndex = _styleFiles.IndexOf(lastStyle);
				LoadAndApplyStyle(lastStyle);
			}
			else if (_styleFiles.Count > 0)
			{
				LoadAndApplyStyle(_styleFiles[0]);
			}
			else
			{
				CreateDefaultStyle();
			}
		}

		public void LoadAndApplyStyle(string fileName)
		{
			// A missing file leaves the current look unchanged, and unreadable or malformed JSON
			// is swallowed the same way. StyleName is overwritten with the file name, so a renamed
			// file shows under its new name whatever the JSON holds.
			string path = Path.Combine(_stylesDirectory, $"{fileName}.json");
			if (!File.Exists(path)) return;

			try
			{
				string json = File.ReadAllText(path);
				var style = JsonSerializer.Deserialize<ClockStyle>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
				if (style != null)
				{
					style.StyleName = fileName;
					ApplyStyleToUI(style);
				}
			}
			catch { }
		}

		public void ApplyStyleToUI(ClockStyle style)
		{
			_currentBackgroundImageName = style.BackgroundImageName;
			_currentFormat = style.TimeFormat;

			// Geometry and background are set outside the try, so they apply even when a font or
			// colour string later fails to convert.
			Top = style.WindowTop;
			Left = style.WindowLeft;
			Width = style.WindowWidth;
			Height = style.WindowHeight;

			ApplyBackgroundImage(_currentBackgroundImageName);

			// A conversion failure here skips the remaining steps and leaves the previous weight,
			// style or shadow in place; the clock text is still refreshed afterwards.
			try {
				TextTranslate.X = style.TextOffsetX;
				TextTranslate.Y = style.TextOffsetY;
				ClockText.FontFamily = new FontFamily(style.FontFamily);
				ClockText.FontSize = style.FontSize;
				
				if (new BrushConverter().ConvertFromString(style.FontColor) is Brush brush) {
					ClockText.Foreground = brush;
				}

				if (new FontWeightConverter().ConvertFromString(style.FontWeight) is FontWeight weight) {
					ClockText.FontWeight = weight;
				}
				if (new FontStyleConverter().ConvertFromString(style.FontStyle) is FontStyle fontStyle) {
					ClockText.FontStyle = fontStyle;
				}

				_currentShadowDirection = style.ShadowDirection;
				_currentShadowSpeed = style.ShadowRotationSpeed;

				if (style.HasShadow) {
					// A new effect replaces the current one each time a shadowed style is applied,
					// and its opacity is fixed at 1 rather than taken from the style.
					ClockText.Effect = new DropShadowEffect {
						Color = (Color)ColorConverter.ConvertFromString(style.ShadowColor),
						BlurRadius = style.ShadowBlurRadius,
						ShadowDepth = style.ShadowDepth,
						Direction = style.ShadowDirection,
						Opacity = 1
					};
					if (_currentShadowSpeed != 0)
					{
						if (_shadowRotationTimer?.IsEnabled == false) _shadowRotationTimer?.Start();
					}
					else
					{
						_shadowRotationTimer?.Stop();
					}
				} else {
					// Switching to a style without a shadow leaves a running rotation timer going,
					// but UpdateShadowRotation does nothing while Effect is not a
					// DropShadowEffect.
					ClockText.Effect = null;
				}
			}
			catch { }
			
			UpdateClockDisplay();
		}

		private void ApplyBackgroundImage(string fileName)
		{
			if (string.IsNullOrWhiteSpace(fileName))
			{
				BackgroundImage.Source = null;
				return;
			}

			string path = Path.Combine(_imagesDirectory, fileName);
			// A name that no longer exists in Images keeps whatever image was shown before.
			if (!File.Exists(path)) return;

			try
			{
				BitmapImage bi = new BitmapImage();
				bi.BeginInit();
				bi.UriSource = new Uri(path, UriKind.Absolute);
				// OnLoad decodes the whole file during EndInit, so the file is not held open and a
				// dropped image with the same name can later overwrite it.
				bi.CacheOption = BitmapCacheOption.OnLoad;
				bi.EndInit();
				BackgroundImage.Source = bi;
			}
			catch { BackgroundImage.Source = null; }
		}

		private void UpdateShadowRotation()
		{
			if (ClockText.Effect is DropShadowEffect shadow)
			{
				// A positive speed turns the shadow by decreasing Direction. Example: direction
				// 0.5 at speed 10 gives 0.5 − 1 = −0.5, plus 360 = 359.5; speed −10 from 359.5
				// gives 360.5, which % 360 makes 0.5. While a step is under 360 degrees the result
				// stays in [0, 360).
				_currentShadowDirection -= _currentShadowSpeed * 0.1;
				if (_currentShadowDirection < 0) _currentShadowDirection += 360;
				_currentShadowDirection %= 360;
				shadow.Direction = _currentShadowDirection;
			}
		}

		private void OverwriteStyle_Click(object sender, RoutedEventArgs e)
		{
			// Writes the live window state over the file at the current index, replacing whatever
			// that file last held.
			if (_styleFiles.Count > 0 && _currentStyleIndex >= 0)
			{
				string currentName = _styleFiles[_currentStyleIndex];
				SaveStyleToFile(currentName);
				MessageBox.Show($"「{currentName}.json」に上書き保存しました。", "上書き保存");
			}
		}

		private void SaveAsNewStyle_Click(object sender, RoutedEventArgs e)
		{
			GetCurrentStateAsStyle();
			// The dialog starts with the current style's name. Only the chosen name without
			// extension is kept, so the file is written into the Styles folder even if another
			// folder was picked.
			string defaultName = _styleFiles.Count > 0 && _currentStyleIndex >= 0 ? _styleFiles[_currentStyleIndex] : "NewStyle";
			
			var dialog = new SaveFileDialog
			{
				InitialDirectory = _stylesDirectory,
				Filter = "JSON files (*.json)|*.json",
				FileName = $"{defaultName}.json",
				DefaultExt = "json"
			};

			if (dialog.ShowDialog() == true)
			{
				string fileName = Path.GetFileNameWithoutExtension(dialog.FileName);
				SaveStyleToFile(fileName);
				
				// The list is rebuilt so the new name gets an index, then the file is reloaded,
				// which reapplies the state just saved.
				RefreshStyleList();
				_currentStyleIndex = _styleFiles.IndexOf(fileName);
				LoadAndApplyStyle(fileName);
				
				MessageBox.Show($"「{fileName}.json」を新しく作成しました。", "新規保存");
			}
		}

		private void OpenStyleEditor_Click(object sender, RoutedEventArgs e)
		{
			try {
				// The editor gets a snapshot of the live UI plus the file list and both folders;
				// the name is set only when the index is valid.
				ClockStyle currentStyle = GetCurrentStateAsStyle();

				if (_styleFiles.Count > 0 && _currentStyleIndex >= 0) {
					currentStyle.StyleName = _styleFiles[_currentStyleIndex];
				}

				var editor = new StyleEditor(currentStyle, _styleFiles, _imagesDirectory, _stylesDirectory);
				editor.Owner = this;

				// The editor goes 20 units to the right of the clock, or 20 to its left if it
				// would pass the work area. Example: Left 1200, ActualWidth 800 and an editor 400
				// wide in a 1920-wide area give 2020 + 400 = 2420, which overflows, so Left
				// becomes 1200 − 400 − 20 = 780. Both coordinates are then kept at 0 or above, and
				// the bottom is kept within the area height.
				double spawnLeft = Left + ActualWidth + 20;
				double spawnTop = Top;

				double screenWidth = SystemParameters.WorkArea.Width;
				double screenHeight = SystemParameters.WorkArea.Height;

				if (spawnLeft + editor.Width > screenWidth)
				{
					spawnLeft = Left - editor.Width - 20;
				}

				if (spawnLeft < 0) spawnLeft = 0;

				if (spawnTop + editor.Height > screenHeight)
				{
					spawnTop = screenHeight - editor.Height;
				}

				if (spawnTop < 0) spawnTop = 0;

				editor.Left = spawnLeft;
				editor.Top = spawnTop;

				// Lets the editor preview styles on the clock while the dialog is open.
				editor.ApplyStyleRequested += (s, style) => ApplyStyleToUI(style);

				// On acceptance the list is rebuilt and the index follows the editor's style name;
				// on cancel the current file is reloaded to undo any previews.
				if (editor.ShowDialog() == true)
				{
					RefreshStyleList();
					_currentStyleIndex = _styleFiles.IndexOf(editor.TargetStyle.StyleName);
					ApplyStyleToUI(editor.TargetStyle);
				}
				else
				{
					if (_styleFiles.Count > 0 && _currentStyleIndex >= 0) LoadAndApplyStyle(_styleFiles[_currentStyleIndex]);
				}
			} catch (Exception ex) {
				MessageBox.Show($"スタイルエディタの起動に失敗しました。\n\nエラー内容: {ex.Message}\n詳細: {ex.InnerException?.Message}", "致命的なエラー");
			}
		}

		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove works only while the left button is down, hence the state check.
			if (e.ButtonState == MouseButtonState.Pressed) DragMove();
		}

		private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (_styleFiles.Count == 0) return;
			// Wheel up moves forward and wheel down moves back, wrapping at both ends; with three
			// styles, index 2 goes to 0 going forward, and index 0 goes to 2 going back.
			_currentStyleIndex += e.Delta > 0 ? 1 : -1;
			if (_currentStyleIndex >= _styleFiles.Count) _currentStyleIndex = 0;
			if (_currentStyleIndex < 0) _currentStyleIndex = _styleFiles.Count - 1;
			LoadAndApplyStyle(_styleFiles[_currentStyleIndex]);
		}

		private void Window_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only the first dropped file is considered, and its extension is lower-cased
				// before it is matched against the listed image types.
				if (files.Length > 0 && new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif" }.Contains(Path.GetExtension(files[0]).ToLower()))
				{
					string fileName = Path.GetFileName(files[0]);
					string destinationPath = Path.Combine(_imagesDirectory, fileName);
					// The image is copied into Images, replacing any file with the same name,
					// unless it already is that file, since a copy onto itself is skipped. The new
					// name lives only in memory until a style is saved.
					if (Path.GetFullPath(files[0]) != Path.GetFullPath(destinationPath)) File.Copy(files[0], destinationPath, true);
					_currentBackgroundImageName = fileName;
					ApplyBackgroundImage(fileName);
				}
			}
		}

		private void OpenManual_Click(object sender, RoutedEventArgs e) 
		{
			try { 
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "説明書.html"); 
				// UseShellExecute opens the file with its registered handler; a missing file is
				// reported in a message box rather than raised.
				if (File.Exists(path)) System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = path, UseShellExecute = true }); 
				else MessageBox.Show("「説明書.html」が見つかりませんでした。", "エラー");
			} catch (Exception ex) { MessageBox.Show("「説明書.html」を開けませんでした：" + ex.Message); }
		}

		private void OpenReadme_Click(object sender, RoutedEventArgs e) 
		{
			try { 
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "お読みください.txt"); 
				if (File.Exists(path)) System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = path, UseShellExecute = true }); 
				else MessageBox.Show("「お読みください.txt」が見つかりませんでした。", "エラー");
			} catch (Exception ex) { MessageBox.Show("「お読みください.txt」を開けませんでした：" + ex.Message); }
		}

		private void ShowVersionInfo_Click(object sender, RoutedEventArgs e)
		{
			var versionWindow = new VersionInfoWindow();
			versionWindow.Owner = this;
			versionWindow.ShowDialog();
		}

		private void SaveStyleToFile(string fileName)
		{
			ClockStyle current = GetCurrentStateAsStyle();
			current.StyleName = fileName;
			string json = JsonSerializer.Serialize(current, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) });
			File.WriteAllText(Path.Combine(_stylesDirectory, $"{fileName}.json"), json);
		}

		/// <summary>
		/// Colours, weight and font style are stored as the controls' ToString output, which
		/// ApplyStyleToUI parses back with the matching converters. Direction is read from the live
		/// effect, so a rotating shadow is saved at its current angle. Without a shadow, the shadow
		/// fields keep ClockStyle's defaults.
		/// </summary>
		public ClockStyle GetCurrentStateAsStyle()
		{
			var style = new ClockStyle
			{
				WindowLeft = Left, WindowTop = Top, WindowWidth = Width, WindowHeight = Height,
				BackgroundImageName = _currentBackgroundImageName,
				TimeFormat = _currentFormat,
				TextOffsetX = TextTranslate.X, TextOffsetY = TextTranslate.Y,
				FontFamily = ClockText.FontFamily.ToString(), FontSize = ClockText.FontSize,
				FontColor = ClockText.Foreground.ToString(),
				FontWeight = ClockText.FontWeight.ToString(),
				FontStyle = ClockText.FontStyle.ToString(),
				HasShadow = ClockText.Effect is DropShadowEffect,
				ShadowRotationSpeed = _currentShadowSpeed
			};

			if (ClockText.Effect is DropShadowEffect ds) {
				style.ShadowColor = ds.Color.ToString();
				style.ShadowBlurRadius = ds.BlurRadius;
				style.ShadowDepth = ds.ShadowDepth;
				style.ShadowDirection = ds.Direction;
			}
			return style;
		}

		private void StartClock()
		{
			// One-second ticks redraw the text; ApplyStyleToUI also redraws at once, so a style
			// change shows without waiting for the next tick.
			_timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
			_timer.Tick += (s, e) => UpdateClockDisplay();
			_timer.Start();
		}

		private void UpdateClockDisplay()
		{
			if (ClockText != null) ClockText.Text = ClockFormatter.Format(_currentFormat, DateTime.Now);
		}

		private void RefreshStyleList()
		{
			// Rebuilding can shift positions, so an index taken before may now point at a
			// different name; callers reassign _currentStyleIndex afterwards.
			_styleFiles = Directory.GetFiles(_stylesDirectory, "*.json").Select(Path.GetFileNameWithoutExtension).Where(name => name != null).Cast<string>().ToList();
		}

		private void LoadAppSettings()
		{
			// Any read or parse failure falls back to default settings so startup goes on.
			try {
				if (File.Exists(_settingsPath)) {
					string json = File.ReadAllText(_settingsPath);
					_appSettings = JsonSerializer.Deserialize<AppSettings>(json) ?? new AppSettings();
				}
			} catch {
				_appSettings = new AppSettings();
			}
		}

		private void SaveAppSettings()
		{
			// LastStyleName changes only for a valid index; otherwise the value loaded at startup
			// is written back unchanged.
			if (_styleFiles.Count > 0 && _currentStyleIndex >= 0 && _currentStyleIndex < _styleFiles.Count)
			{
				_appSettings.LastStyleName = _styleFiles[_currentStyleIndex];
			}

			string json = JsonSerializer.Serialize(_appSettings, new JsonSerializerOptions { WriteIndented = true });
			// A folder that is not writable or a locked file skips the write, so exit goes on.
			try { File.WriteAllText(_settingsPath, json); } catch { }
		}

		private void CreateDefaultStyle()
		{
			// The default format puts the date and time on two lines; every other value in
			// DefaultStyle is whatever state the window has at this point. After the refresh this
			// file is the only entry, so index 0 matches it.
			_currentFormat = "%y/%02m/%02d\n%02th:%02tm:%02ts";
			SaveStyleToFile("DefaultStyle"); RefreshStyleList(); LoadAndApplyStyle("DefaultStyle");
		}

		private void UpdateStartupMenuItem() {
			using var key = Registry.CurrentUser.OpenSubKey(StartupRegistryKey, false);
			// Both entries are checked whenever the value exists, whatever path it holds.
			bool registered = key?.GetValue(AppName) != null;
			if (StartupMenuItem != null) StartupMenuItem.IsChecked = registered;
			if (_trayStartupItem != null) _trayStartupItem.Checked = registered;
		}

		private void Startup_Click(object sender, RoutedEventArgs e) {
			using var key = Registry.CurrentUser.OpenSubKey(StartupRegistryKey, true); if (key == null) return;
			// The path is quoted so a folder with spaces still launches; unchecking deletes the
			// value without throwing when it is already gone.
			if (StartupMenuItem.IsChecked) { string processPath = Environment.ProcessPath ?? System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName ?? ""; if (!string.IsNullOrEmpty(processPath)) key.SetValue(AppName, $"\"{processPath}\""); }
			else key.DeleteValue(AppName, false);
			UpdateStartupMenuItem();
		}

		private void Exit_Click(object sender, RoutedEventArgs e) 
		{ 
			Exit_App();
		}

		private void Exit_App()
		{
			// The tray icon is disposed first so it leaves the notification area, then the current
			// style name is saved before the application shuts down.
			_notifyIcon?.Dispose();
			SaveAppSettings();
			Application.Current.Shutdown();
		}

		/// <summary>
		/// Opens the folder in Windows Explorer, with the path passed as its argument.
		/// </summary>
		private void OpenStylesFolder_Click(object sender, RoutedEventArgs e) { System.Diagnostics.Process.Start("explorer.exe", _stylesDirectory); }
		private void OpenImagesFolder_Click(object sender, RoutedEventArgs e) { System.Diagnostics.Process.Start("explorer.exe", _imagesDirectory); }
	}
}

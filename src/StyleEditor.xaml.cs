/*
 * Edits a private copy of a clock style and pushes every change to subscribers as it happens. The
 * constructor fills the font and image lists, then copies the style's values into the controls
 * while _isInitializing is still true, so the change events those assignments raise do nothing.
 * After that, every control change runs UpdateTargetStyleFromUI and raises ApplyStyleRequested
 * with the same TargetStyle object. Saving refreshes the copy from the controls and writes it as
 * indented JSON into the styles folder, and OK refreshes it once more before closing with a true
 * dialog result.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



// アプリケーションの名前空間と完全に一致させる必要があります
namespace OokiiTokei
{
    public partial class StyleEditor : Window
    {
        private string _imagesDir;
        private string _stylesDir;
        public ClockStyle TargetStyle { get; private set; }
        /// <summary>
        /// Raised with the TargetStyle instance itself, not a copy, so a subscriber that keeps it
        /// will see later edits.
        /// </summary>
        public event System.EventHandler<ClockStyle> ApplyStyleRequested;

        // 初期化フラグ：ロード中のイベント発火を抑制
        private bool _isInitializing = true;

        // コンストラクタ：ディレクトリパスを受け取る
        public StyleEditor(ClockStyle currentStyle, List<string> existingStyles, string imagesDir, string stylesDir)
        {
            InitializeComponent();
            _imagesDir = imagesDir;
            _stylesDir = stylesDir;

            // 編集用のコピーを作成する
            TargetStyle = JsonSerializer.Deserialize<ClockStyle>(
                JsonSerializer.Serialize(currentStyle)
            );

            // LoadResources must run before BindUI, because selecting an image or font only works
            // once the combo boxes have their item lists, and the overwrite check reads the
            // StyleName of the copy made just above.
            LoadResources(existingStyles);
            // BindUI assigns control values, which raises their change events, and the flag still
            // being true makes Control_ValueChanged return at once. Without it, setting NumLeft
            // would call UpdateTargetStyleFromUI while NumWidth is still empty, and the fallback
            // 400 would replace the stored width.
            BindUI();
            _isInitializing = false; // ロード完了
        }

        private void LoadResources(List<string> existingStyles)
        {
            // フォント一覧
            ComboFonts.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source);

            // 画像一覧
            if (Directory.Exists(_imagesDir))
            {
                // Only bare file names are kept, because BackgroundImageName stores a bare name
                // that BindUI matches against these items, and the blank first entry matches an
                // empty name.
                var images = Directory.GetFiles(_imagesDir).Select(Path.GetFileName).ToList();
                images.Insert(0, ""); // 「画像なし」用の空白を追加
                ComboImages.ItemsSource = images;
            }

            // The overwrite button stays enabled only when the copied style's name is in the
            // passed list, so a style with any other name can only be saved as new.
            if (BtnOverwrite != null)
            {
                // ここで一覧を確認し、存在しない場合は上書きボタンを無効化
                BtnOverwrite.IsEnabled = existingStyles.Contains(TargetStyle.StyleName);
            }
        }

        private void BindUI()
        {
            TxtStyleName.Text = TargetStyle.StyleName;
            NumLeft.Value = TargetStyle.WindowLeft;
            NumTop.Value = TargetStyle.WindowTop;
            NumWidth.Value = TargetStyle.WindowWidth;
            NumHeight.Value = TargetStyle.WindowHeight;
            // If the stored name is not among the listed files, nothing is selected, and the next
            // change writes an empty name back.
            ComboImages.SelectedItem = TargetStyle.BackgroundImageName;

            TxtFormat.Text = TargetStyle.TimeFormat;
            NumTextOffsetX.Value = TargetStyle.TextOffsetX;
            NumTextOffsetY.Value = TargetStyle.TextOffsetY;

            // フォント探索
            ComboFonts.SelectedItem = Fonts.SystemFontFamilies
                .FirstOrDefault(f => f.Source == TargetStyle.FontFamily);

            // The integer up-down drops the fraction, so 48.6 becomes 48, and 48 is what the next
            // change writes back.
            NumFontSize.Value = (int)TargetStyle.FontSize;
            try
            {
                // ConvertFromString accepts forms such as "#FF000000" or a color name, and if the
                // font color fails to parse, the shadow color line is skipped as well.
                PickerFontColor.SelectedColor = (Color)ColorConverter.ConvertFromString(TargetStyle.FontColor);
                PickerShadowColor.SelectedColor = (Color)ColorConverter.ConvertFromString(TargetStyle.ShadowColor);
            }
            catch { /* 色の変換に失敗した場合はデフォルトのままにする */ }
            // The comparison is exact and case-sensitive, so any other weight text shows unchecked
            // and is written back as "Normal".
            ChkBold.IsChecked = TargetStyle.FontWeight == "Bold";
            ChkItalic.IsChecked = TargetStyle.FontStyle == "Italic";

            ChkHasShadow.IsChecked = TargetStyle.HasShadow;
            NumShadowBlur.Value = TargetStyle.ShadowBlurRadius;
            NumShadowDepth.Value = TargetStyle.ShadowDepth;
            NumShadowDir.Value = TargetStyle.ShadowDirection;
            NumShadowRotationSpeed.Value = TargetStyle.ShadowRotationSpeed;
        }

        /// <summary>
        /// Reads every control into TargetStyle and replaces a cleared up-down (null value) with a
        /// fixed fallback, such as 400 for width or 315 for shadow direction.
        /// </summary>
        private void UpdateTargetStyleFromUI()
        {
            TargetStyle.StyleName = TxtStyleName.Text;
            TargetStyle.WindowLeft = NumLeft.Value ?? 100;
            TargetStyle.WindowTop = NumTop.Value ?? 100;
            TargetStyle.WindowWidth = NumWidth.Value ?? 400;
            TargetStyle.WindowHeight = NumHeight.Value ?? 200;
            TargetStyle.BackgroundImageName = ComboImages.SelectedItem?.ToString() ?? "";

            TargetStyle.TimeFormat = TxtFormat.Text;
            TargetStyle.TextOffsetX = NumTextOffsetX.Value ?? 0;
            TargetStyle.TextOffsetY = NumTextOffsetY.Value ?? 0;

            // A family not found among the system fonts leaves the combo box empty, so the name
            // falls back to Segoe UI here.
            TargetStyle.FontFamily = (ComboFonts.SelectedItem as FontFamily)?.Source ?? "Segoe UI";
            TargetStyle.FontSize = NumFontSize.Value ?? 48;
            // This is the picker's text form of the color, which BindUI later parses back with
            // ColorConverter.
            TargetStyle.FontColor = PickerFontColor.SelectedColorText;
            TargetStyle.FontWeight = ChkBold.IsChecked == true ? "Bold" : "Normal";
            TargetStyle.FontStyle = ChkItalic.IsChecked == true ? "Italic" : "Normal";

            TargetStyle.HasShadow = ChkHasShadow.IsChecked == true;
            TargetStyle.ShadowColor = PickerShadowColor.SelectedColorText;
            TargetStyle.ShadowBlurRadius = NumShadowBlur.Value ?? 5;
            TargetStyle.ShadowDepth = NumShadowDepth.Value ?? 3;
            TargetStyle.ShadowDirection = NumShadowDir.Value ?? 315;
            TargetStyle.ShadowRotationSpeed = NumShadowRotationSpeed.Value ?? 0;
        }

        /// <summary>
        /// Each assignment raises ValueChanged, so the style is pushed twice, once for each axis.
        /// </summary>
        private void ResetTextPos_Click(object sender, RoutedEventArgs e)
        {
            // 初期化中なら何もしない
            if (_isInitializing) return;
            NumTextOffsetX.Value = 0;
            NumTextOffsetY.Value = 0;
        }

        /// <summary>
        /// This is the shared handler for every control in the XAML. The style is refreshed before
        /// the event is raised, so subscribers always get the current values.
        /// </summary>
        private void Control_ValueChanged(object sender, System.EventArgs e)
        {
            if (_isInitializing) return; // ロード中のイベント発火をガード

            // 自分自身の内容に反映します
            UpdateTargetStyleFromUI();
            // イベントの発火: 親ウィンドウ（MainWindow）へ「適用して」と依頼します
            ApplyStyleRequested?.Invoke(this, TargetStyle);
        }

        /// <summary>
        /// Forwards a font selection to the shared handler, which takes a plain EventArgs.
        /// </summary>
        private void ComboFonts_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Control_ValueChanged(sender, EventArgs.Empty);
        }

        /// <summary>
        /// No prompt is shown, so an existing file with that name is replaced.
        /// </summary>
        private void Overwrite_Click(object sender, RoutedEventArgs e)
        {
            // 現在のスタイル名を使って上書き
            SaveToFile(TargetStyle.StyleName);
            MessageBox.Show($"「{TargetStyle.StyleName}.json」に上書き保存しました。", "上書き保存");
        }

        private void SaveAsNew_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtStyleName.Text))
            {
                MessageBox.Show("スタイル名を入力してください。");
                return;
            }

            // The suggested file name gets ".json" only when that ending is missing, checked
            // without case: "Night" becomes "Night.json" and "Night.JSON" is left alone.
            var sfd = new SaveFileDialog
            {
                InitialDirectory = _stylesDir,
                Filter = "JSON files (*.json)|*.json",
                FileName = TxtStyleName.Text.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? TxtStyleName.Text : TxtStyleName.Text + ".json",
                DefaultExt = "json"
            };

            if (sfd.ShowDialog() == true)
            {
                // Only the bare name is kept, and SaveToFile always writes into _stylesDir, so a
                // file chosen in another folder is saved under that name in the styles folder.
                string newName = Path.GetFileNameWithoutExtension(sfd.FileName);
                TargetStyle.StyleName = newName;
                // SaveToFile reloads StyleName from this text, so without this line the old name
                // would replace newName in the saved JSON.
                TxtStyleName.Text = newName; // UIも同期

                SaveToFile(newName);
                MessageBox.Show($"「{newName}.json」を新しく作成しました。", "新規保存");
            }
        }

        /// <summary>
        /// The fileName argument picks the path, while the values inside the JSON come from the
        /// controls, refreshed first so they are current even if no change event fired.
        /// </summary>
        private void SaveToFile(string fileName)
        {
            UpdateTargetStyleFromUI(); // 最新の値をTargetStyleに反映

            var options = new JsonSerializerOptions
            {
                WriteIndented = true,
                // 日本語文字をエスケープしないエンコーダーを設定
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
            };

            string json = JsonSerializer.Serialize(TargetStyle, options);
            // WriteAllText replaces any existing file with the same name.
            File.WriteAllText(Path.Combine(_stylesDir, $"{fileName}.json"), json);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and the caller can then read the final
            // TargetStyle.
            UpdateTargetStyleFromUI(); // 確定前に最終同期
            this.DialogResult = true;
        }
    }
}

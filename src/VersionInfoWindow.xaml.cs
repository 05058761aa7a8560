using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace OokiiTokei
{
    public partial class VersionInfoWindow : Window
    {
        public VersionInfoWindow()
        {
            InitializeComponent();
            LoadVersionData();
        }

        private void LoadVersionData()
        {
            // 1. アセンブリの取得
            var assembly = Assembly.GetExecutingAssembly();

            // 2. 各属性（メタデータ）を取得
            var titleAttr = assembly.GetCustomAttribute<AssemblyTitleAttribute>();
            // Version is null when the assembly name has none, which leaves the text as "Version "
            // with nothing after it.
            var version = assembly.GetName().Version?.ToString();
            var copyrightAttr = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();

            // 3. Metadata 属性からのデータ取得 (LINQ)
            // ::: csproj で定義した Authors 変数からの値取得 :::
            string authorName = assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(m => m.Key == "Authors")?.Value ?? "";

            // 4. UIへの反映
            TxtAppName.Text = titleAttr?.Title ?? "大きい時計";
            TxtVersion.Text = $"Version {version}";
            TxtCopyright.Text = copyrightAttr?.Copyright ?? $"Copyright © 2026 {authorName}";

            // .NET Runtime の情報（Environment クラスから取得）
            TxtRuntime.Text = $".NET Runtime: {Environment.Version}\nWindows 10 / 11";
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

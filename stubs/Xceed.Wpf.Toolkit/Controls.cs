/*
 * Stand-in for the Xceed WPF toolkit (xctk in StyleEditor.xaml), which NuGet does not serve here.
 * It holds only what StyleEditor uses: DoubleUpDown and IntegerUpDown with Value and ValueChanged,
 * and ColorPicker with SelectedColor, SelectedColorText and SelectedColorChanged. Each is a text
 * box: what the user types is parsed into the value, which raises the change event, and a value
 * set from code is shown as text and raises it too.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
	/// <summary>
	/// A text box holding a nullable value. Cleared text gives null; text that does not parse
	/// leaves the last value in place.
	/// </summary>
	public abstract class ValueTextBox<T> : TextBox where T : struct
	{
		private T? _value;
		private bool _showingValue;

		protected event EventHandler? Changed;

		protected T? CurrentValue
		{
			get => _value;
			set
			{
				_showingValue = true;
				Text = value?.ToString() ?? "";
				_showingValue = false;
				Accept(value);
			}
		}

		protected abstract bool TryParse(string text, out T value);

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			if (_showingValue) return;
			if (string.IsNullOrWhiteSpace(Text)) Accept(null);
			else if (TryParse(Text.Trim(), out T parsed)) Accept(parsed);
		}

		private void Accept(T? value)
		{
			if (Equals(_value, value)) return;
			_value = value;
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class DoubleUpDown : ValueTextBox<double>
	{
		public double? Value { get => CurrentValue; set => CurrentValue = value; }
		public event EventHandler? ValueChanged { add => Changed += value; remove => Changed -= value; }
		protected override bool TryParse(string text, out double value) => double.TryParse(text, out value);
	}

	public class IntegerUpDown : ValueTextBox<int>
	{
		public int? Value { get => CurrentValue; set => CurrentValue = value; }
		public event EventHandler? ValueChanged { add => Changed += value; remove => Changed -= value; }
		protected override bool TryParse(string text, out int value) => int.TryParse(text, out value);
	}

	/// <summary>
	/// Takes a colour as ColorConverter reads it, such as #FF0000 or Red.
	/// </summary>
	public class ColorPicker : ValueTextBox<Color>
	{
		public Color? SelectedColor { get => CurrentValue; set => CurrentValue = value; }
		public string SelectedColorText => SelectedColor?.ToString() ?? "";
		public event EventHandler? SelectedColorChanged { add => Changed += value; remove => Changed -= value; }

		protected override bool TryParse(string text, out Color value)
		{
			try
			{
				value = (Color)ColorConverter.ConvertFromString(text);
				return true;
			}
			catch (FormatException)
			{
				value = default;
				return false;
			}
		}
	}
}

// Stands in for Syncfusion's SfComboBox (Syncfusion.XForms.ComboBox): items from DataSource;
// SelectItem(item) is the user's pick, which updates SelectedItem and raises SelectionChanged.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// SelectItem carries the only logic: when SelectedItem already holds a list it edits that list
    /// in place and never sets the property, so a binding learns of the change only through the
    /// collection's own notifications and SelectionChanged, while any other value is replaced
    /// through SetValue. The remaining properties just store what XAML sets.
    /// </summary>
    public enum MultiSelectMode
    {
        None,
        Token,
        Delimiter
    }

    public enum TokensWrapMode
    {
        None,
        Wrap
    }

    public class TokenSettings
    {
        public double FontSize { get; set; }
    }

    public class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfComboBox));
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfComboBox), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty WatermarkColorProperty = BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty ShowBorderProperty = BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);

        public event EventHandler SelectionChanged;

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// The picked item; with a MultiSelectMode, a list of the picked items.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color WatermarkColor
        {
            get => (Color)GetValue(WatermarkColorProperty);
            set => SetValue(WatermarkColorProperty, value);
        }

        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }

        public string DisplayMemberPath { get; set; }

        public MultiSelectMode MultiSelectMode { get; set; }

        public TokensWrapMode TokensWrapMode { get; set; }

        public bool IsEditableMode { get; set; }

        public bool IgnoreDiacritic { get; set; }

        public bool IsSelectedItemsVisibleInDropDown { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public TokenSettings TokenSettings { get; set; }

        /// <summary>
        /// A pick from the drop-down. When SelectedItem holds a list (a bound collection or the
        /// multi-select list) the item goes into it: alone without a MultiSelectMode, toggled with
        /// one. Otherwise SelectedItem becomes the item, or a new list of it with a MultiSelectMode.
        /// Then SelectionChanged is raised.
        /// </summary>
        public void SelectItem(object item)
        {
            if (SelectedItem is IList list)
            {
                if (MultiSelectMode == MultiSelectMode.None)
                {
                    list.Clear();
                    list.Add(item);
                }
                else if (list.Contains(item))
                {
                    list.Remove(item);
                }
                else
                {
                    list.Add(item);
                }
            }
            else
            {
                SelectedItem = MultiSelectMode == MultiSelectMode.None ? item : new ObservableCollection<object> { item };
            }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

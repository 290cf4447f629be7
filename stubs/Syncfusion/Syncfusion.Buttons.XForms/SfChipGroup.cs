// Stands in for Syncfusion's SfChipGroup (Syncfusion.XForms.Buttons): chips from ItemsSource whose
// selection is kept in the SelectedItems list; TapChip(item) is a chip tap.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SfChipsType
    {
        Input,
        Choice,
        Filter,
        Action
    }

    public class SfChipGroup : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfChipGroup));
        public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList), typeof(SfChipGroup), null, BindingMode.TwoWay);

        public event EventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public SfChipsType Type { get; set; }

        public string DisplayMemberPath { get; set; }

        public Layout<View> ChipLayout { get; set; }

        public Color ChipBackgroundColor { get; set; }

        public Color ChipTextColor { get; set; }

        public Color SelectedChipBackgroundColor { get; set; }

        public Color SelectedChipTextColor { get; set; }

        public Color SelectionIndicatorColor { get; set; }

        /// <summary>
        /// A tap on the chip of an item: a selected chip is deselected; otherwise it is selected,
        /// alone for the Choice type. Then SelectionChanged is raised.
        /// </summary>
        public void TapChip(object item)
        {
            if (SelectedItems == null)
            {
                SelectedItems = new ObservableCollection<object>();
            }
            if (SelectedItems.Contains(item))
            {
                SelectedItems.Remove(item);
            }
            else
            {
                if (Type == SfChipsType.Choice)
                {
                    SelectedItems.Clear();
                }
                SelectedItems.Add(item);
            }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

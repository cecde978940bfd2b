using System;
using System.Windows.Controls;
using System.Xml.Linq;

namespace MODManager_v3.RESOURSE.ModExtractor
{
    /// <summary>
    /// A category of the game's store items; picking one of its items raises ItemSelectChanged.
    /// </summary>
    public partial class CategoryItem : UserControl
    {
        public CategoryItem()
        {
            InitializeComponent();
        }

        public string CategoryName
        {
            get { return Expander_Category.Header as string; }
            set { Expander_Category.Header = value; }
        }

        /// <summary>Adds one item element; throws when the element is not a store item.</summary>
        public void Add(XElement item)
        {
            ListBox_Items.Items.Add(new ItemExtract(item));
        }

        public class SelectEventArgs : EventArgs
        {
            public SelectEventArgs(ItemExtract itemExtract_)
            {
                GETItemExtract = itemExtract_;
            }

            public ItemExtract GETItemExtract { get; }
        }
        public delegate void ItemSelectChanged_EventHandler(SelectEventArgs arg);
        public event ItemSelectChanged_EventHandler ItemSelectChanged;

        /// <summary>Also on a click, so an item still selected in this list is picked again after one of another category.</summary>
        private void ListBox_Items_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ListBox_Items.SelectedItem is ItemExtract itemExtract)
                ItemSelectChanged?.Invoke(new SelectEventArgs(itemExtract));
        }
    }
}

// Stand-in for the program's framework (not the real one): the view side, which builds here and
// runs on Windows only. The module's page is generated from its logic, as the framework does.
namespace Lorrolor.Common.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using TORREBEX.WPF.Controls;
    using TORREBEX.WPF.Core;

    public class TreeModel
    {
        public TreeModel() { }

        /// <summary>
        /// A side-bar node; type is the logic a leaf opens, null for a group.
        /// </summary>
        public TreeModel(string id, string name, TreeModel parent, Type type, bool isLeaf, bool isExpanded, object tag)
        {
            Id = id;
            Name = name;
            Type = type;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public List<TreeModel> Children { get; set; }
        public Type Type { get; set; }
    }

    public class BizViewForDialog : Window
    {
        public BizViewForDialog()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// True while an input inside the element named InputElements shows a validation error.
        /// </summary>
        internal bool HasValidationError()
        {
            return HasError(FindName("InputElements") as DependencyObject);
        }

        private static bool HasError(DependencyObject element)
        {
            return element != null && (Validation.GetHasError(element)
                || LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>().Any(HasError));
        }
    }

    /// <summary>
    /// A module's view: its XAML content is the side bar, and the page of the chosen logic is shown
    /// beside it. The host calls OpenPlugin and ClosePlugin.
    /// </summary>
    public class BizViewForModule : UserControl
    {
        /// <summary>
        /// Logic objects by key, kept across openings until a module releases them.
        /// </summary>
        public static readonly Dictionary<string, BizLogicForModule> BizLogicCache = new Dictionary<string, BizLogicForModule>();

        private readonly ContentControl pageHost = new ContentControl();

        public PluginBase Plugin { get; private set; }
        public ModuleInfo module { get { return Plugin.Module; } }
        public string PluginTitle { get { return Plugin.Title; } }
        public object[] InnerParams { get { return Plugin.InnerParams; } }

        public void OpenPlugin(PluginBase plugin)
        {
            Plugin = plugin;
            UIElement sideBar = (UIElement)Content;
            Content = null;
            DockPanel.SetDock(sideBar, Dock.Left);
            Content = new DockPanel { Children = { sideBar, pageHost } };
            OnPluginOpened(new RoutedEventArgs());
        }

        public void ClosePlugin()
        {
            OnPluginClosed(new RoutedEventArgs());
        }

        protected virtual void OnPluginOpened(RoutedEventArgs e) { }

        protected virtual void OnPluginClosed(RoutedEventArgs e) { }

        /// <summary>
        /// Takes the logic cached under the first inner parameter, or creates node.Type from the
        /// assembly with the PluginBase and caches it, then shows its page.
        /// </summary>
        protected void SwitchLogic(TreeModel node, Assembly assembly)
        {
            string key = (string)InnerParams[0];
            BizLogicForModule logic;
            if (!BizLogicCache.TryGetValue(key, out logic))
            {
                logic = (BizLogicForModule)assembly.CreateInstance(node.Type.FullName, false, BindingFlags.Default, null, new object[] { Plugin }, null, null);
                BizLogicCache[key] = logic;
            }
            pageHost.Content = CreatePage(logic);
        }

        /// <summary>
        /// Filters, one button per command, the grid from GridDefinition, and the page index with
        /// the record count.
        /// </summary>
        private static FrameworkElement CreatePage(BizLogicForModule logic)
        {
            WrapPanel filters = new WrapPanel();
            WrapPanel buttons = new WrapPanel();
            foreach (PropertyInfo property in logic.GetType().GetProperties())
            {
                FilterOptionAttribute option = (FilterOptionAttribute)Attribute.GetCustomAttribute(property, typeof(FilterOptionAttribute));
                if (option != null)
                {
                    filters.Children.Add(new Label { Content = option.LabelContent });
                    if (property.PropertyType == typeof(ComboBoxFilterOption))
                    {
                        ComboBox box = Bind(new ComboBox { MinWidth = 100 }, ItemsControl.ItemsSourceProperty, property.Name + ".Items");
                        filters.Children.Add(Bind(box, Selector.SelectedItemProperty, property.Name + ".SelectedItem"));
                    }
                    else
                    {
                        filters.Children.Add(Bind(new TextBox { MinWidth = 100 }, TextBox.TextProperty, property.Name + ".Value"));
                    }
                }
                else if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                {
                    buttons.Children.Add(Bind(new Button { Content = property.Name.Replace("Command", string.Empty) }, Button.CommandProperty, property.Name));
                }
            }

            DataGrid grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true };
            GridDefinition definition = (GridDefinition)logic.GetType().GetProperty("GridDefinition").GetValue(logic);
            foreach (GridColumn column in definition.Columns)
            {
                Binding binding = new Binding(column.Name);
                if (column.Properties.ConverterType != null)
                {
                    binding.Converter = new ValueConverter(Activator.CreateInstance(column.Properties.ConverterType));
                }
                DataGridTextColumn gridColumn = new DataGridTextColumn { Header = column.Properties.Caption, Width = column.Properties.Width, Binding = binding };
                if (column.Properties.Alignment == CellAlignment.Center)
                {
                    gridColumn.ElementStyle = new Style(typeof(TextBlock)) { Setters = { new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center) } };
                }
                grid.Columns.Add(gridColumn);
            }
            Bind(grid, ItemsControl.ItemsSourceProperty, "GridItemsSource");
            Bind(grid, Selector.SelectedItemProperty, "GridSelected");
            grid.SelectionChanged += (sender, e) => logic.GetType().GetProperty("GridSelectedItems").SetValue(logic, grid.SelectedItems);

            StackPanel pager = new StackPanel { Orientation = Orientation.Horizontal };
            pager.Children.Add(new Label { Content = "页码" });
            pager.Children.Add(Bind(new TextBox { MinWidth = 40 }, TextBox.TextProperty, "CurrentPageIndex"));
            pager.Children.Add(new Label { Content = "记录数" });
            pager.Children.Add(Bind(new Label(), ContentControl.ContentProperty, "RecordCount"));

            DockPanel page = new DockPanel { DataContext = logic };
            DockPanel.SetDock(filters, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(pager, Dock.Bottom);
            page.Children.Add(filters);
            page.Children.Add(buttons);
            page.Children.Add(pager);
            page.Children.Add(grid);
            return page;
        }

        private static T Bind<T>(T element, DependencyProperty property, string path) where T : FrameworkElement
        {
            element.SetBinding(property, path);
            return element;
        }

        /// <summary>
        /// Adapts a framework converter such as EnumConverter&lt;T&gt; to a WPF binding.
        /// </summary>
        private class ValueConverter : IValueConverter
        {
            private readonly object converter;

            public ValueConverter(object converter) { this.converter = converter; }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return converter.GetType().GetMethod("Convert").Invoke(converter, new[] { value });
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}

namespace TORREBEX.WPF.Controls
{
    using System.Windows;

    public static class HsMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(text, caption, button);
        }
    }
}

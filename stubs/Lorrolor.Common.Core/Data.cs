// Stand-in for the program's framework (not the real one): grid definitions, select items, the
// dictionary, filter options and cloning that the module calls. No WPF type appears here.
namespace TORREBEX.WPF.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public enum CellAlignment { Left, Center }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertiesAttribute : Attribute
    {
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; }
        public int SortId { get; set; }
        public CellAlignment Alignment { get; set; }
        public string DictNo { get; set; }
        public Type ConverterType { get; set; }
    }

    public class GridColumn
    {
        /// <summary>
        /// The property the column shows.
        /// </summary>
        public string Name { get; set; }
        public PropertiesAttribute Properties { get; set; }
    }

    public class GridDefinition
    {
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
    }

    /// <summary>
    /// Turns a stored number into its enum member's Description; the page adapts it to a binding.
    /// </summary>
    public class EnumConverter<TEnum>
    {
        public object Convert(object value)
        {
            foreach (FieldInfo field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (System.Convert.ToInt64(field.GetValue(null)) == System.Convert.ToInt64(value))
                {
                    return EnumHelper.Describe(field);
                }
            }
            return value;
        }
    }

    public class SelectItem
    {
        public SelectItem(string value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Value { get; set; }
        public string Text { get; set; }

        public override string ToString() { return Text; }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// One item per member: Value from its DefaultValue, text from its Description.
        /// </summary>
        public static List<SelectItem> ToSelectItem<TEnum>()
        {
            return typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => new SelectItem(Convert.ToString(f.GetCustomAttribute<DefaultValueAttribute>().Value, CultureInfo.InvariantCulture), Describe(f)))
                .ToList();
        }

        internal static string Describe(FieldInfo field)
        {
            return field.GetCustomAttribute<DescriptionAttribute>().Description;
        }
    }

    public static class FaDictionary
    {
        /// <summary>
        /// The entries of a dictionary; the stand-in holds DA0036 (管理人类型) alone.
        /// </summary>
        public static List<SelectItem> GetDictList(string dictNo)
        {
            List<SelectItem> items = new List<SelectItem>();
            if (dictNo == "DA0036")
            {
                items.Add(new SelectItem("1", "1_基金管理人"));
                items.Add(new SelectItem("2", "2_投资顾问"));
                items.Add(new SelectItem("3", "3_托管人"));
            }
            return items;
        }
    }
}

namespace Lorrolor.Common.Core
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using TORREBEX.WPF.Core;

    public static class SelectItemHelper
    {
        /// <summary>
        /// A new list with {value, text} first, as an "all" entry.
        /// </summary>
        public static List<SelectItem> UseAll(List<SelectItem> items, string value, string text)
        {
            List<SelectItem> all = new List<SelectItem> { new SelectItem(value, text) };
            all.AddRange(items);
            return all;
        }

        /// <summary>
        /// The item whose Value is the value as invariant text (1m gives "1"), else null.
        /// </summary>
        public static SelectItem Get(IEnumerable<SelectItem> items, object value)
        {
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return items.FirstOrDefault(i => i.Value == text);
        }
    }
}

namespace Lorrolor.Common.Utils
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public enum CloneMode { Deep }

    public static class Tools
    {
        /// <summary>
        /// A deep copy through BinaryFormatter; the type must be [Serializable].
        /// </summary>
        public static T Clone<T>(T source, CloneMode mode)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}

namespace TORREBEX.WPF.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORREBEX.WPF.Core;

    [AttributeUsage(AttributeTargets.Property)]
    public class FilterOptionAttribute : Attribute
    {
        public string LabelContent { get; set; }
    }

    public class TextBoxFilterOption : NotifyObject
    {
        public string Value
        {
            get { return GetValue(() => Value); }
            set { SetValue(() => Value, value); }
        }

        public string GetValue() { return Value; }
    }

    public class ComboBoxFilterOption : NotifyObject
    {
        public ComboBoxFilterOption(List<SelectItem> items)
        {
            Items = items;
            SelectedItem = items.FirstOrDefault();
        }

        public List<SelectItem> Items
        {
            get { return GetValue(() => Items); }
            set { SetValue(() => Items, value); }
        }

        public SelectItem SelectedItem
        {
            get { return GetValue(() => SelectedItem); }
            set { SetValue(() => SelectedItem, value); }
        }

        /// <summary>
        /// The selected item's Value, or null when none is selected.
        /// </summary>
        public string GetValue() { return SelectedItem == null ? null : SelectedItem.Value; }
    }
}

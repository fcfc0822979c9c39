// Stand-in for the program's framework (not the real one): the logic-side base classes, commands,
// results and rights that the module calls. No WPF type appears outside method bodies, so the
// module's logic classes load and run under Mono.
namespace TORREBEX.WPF.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;
    using Lorrolor.Common.Core;

    public enum ToastMode { Warning, Success }

    public enum OperationMode { View, Add, Update, Delete }

    /// <summary>
    /// Rights a module can be granted, in rising order.
    /// </summary>
    public enum AuthorityLevel { None, XGrade, XXGrade }

    /// <summary>
    /// The module as the host hands it over: its code and the level of rights granted to it.
    /// </summary>
    public class ModuleInfo
    {
        public string ModuleCode { get; set; }
        public AuthorityLevel Level { get; set; }
    }

    /// <summary>
    /// What the host hands the module when it loads it.
    /// </summary>
    public class PluginBase
    {
        public string Title { get; set; }
        public ModuleInfo Module { get; set; }
        public object[] InnerParams { get; set; }
    }

    public static class Authority
    {
        /// <summary>
        /// True when the level granted to the module reaches the level asked for.
        /// </summary>
        public static bool Check(ModuleInfo module, AuthorityLevel level)
        {
            return module != null && module.Level >= level;
        }
    }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }

    public class ExecuteResult
    {
        public int error_code { get; set; }
        public string error_msg { get; set; }

        public int GetCode() { return error_code; }
        public string GetMessage() { return error_msg; }
    }

    public class QueryResult<T>
    {
        public T rows { get; set; }
        /// <summary>
        /// All matching rows, not only those of the page.
        /// </summary>
        public int row_count { get; set; }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) { return true; }

        /// <summary>
        /// A parameter that is null or of another type reaches the action as default(T).
        /// </summary>
        public void Execute(object parameter)
        {
            execute(parameter is T ? (T)parameter : default(T));
        }
    }

    /// <summary>
    /// Property bag: values kept by property name; an unset value reads as default(T).
    /// </summary>
    public abstract class NotifyObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal bool linkageStopped;

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetValue<T>(Expression<Func<T>> property)
        {
            object value;
            lock (values)
            {
                return values.TryGetValue(((MemberExpression)property.Body).Member.Name, out value) ? (T)value : default(T);
            }
        }

        protected void SetValue<T>(Expression<Func<T>> property, T value)
        {
            string name = ((MemberExpression)property.Body).Member.Name;
            lock (values)
            {
                values[name] = value;
            }
            if (!linkageStopped)
            {
                RaisePropertyChanged(name);
            }
        }

        internal void RaisePropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public abstract class BizLogicForDialog : NotifyObject
    {
        public OperationMode OperationMode { get; set; }

        /// <summary>
        /// What the caller of ShowDialog gets once the dialog closes; null when cancelled.
        /// </summary>
        public ExecuteResult Result { get; set; }

        /// <summary>
        /// Set by ShowDialog: asks the dialog whether one of its inputs shows a validation error.
        /// </summary>
        internal Func<bool> ValidationCheck { get; set; }

        public bool StartValidation()
        {
            return ValidationCheck != null && ValidationCheck();
        }

        /// <summary>
        /// While linkage is stopped, SetValue stores without raising PropertyChanged.
        /// </summary>
        public void StopDataLinkage()
        {
            linkageStopped = true;
        }

        /// <summary>
        /// Raises one PropertyChanged for all properties, so the bound controls read the new values.
        /// </summary>
        public void StartDataLinkage()
        {
            linkageStopped = false;
            RaisePropertyChanged(string.Empty);
        }

        public void ShowMessageBox(string text)
        {
            MessageBox.Show(text);
        }
    }

    public abstract class BizLogicForModule : NotifyObject
    {
        protected BizLogicForModule()
        {
            CurrentPageIndex = 1;
            PageSize = 20;
        }

        public PluginBase Plugin { get; set; }

        public ModuleInfo Module
        {
            get { return Plugin == null ? null : Plugin.Module; }
        }

        public bool IsBusy
        {
            get { return GetValue(() => IsBusy); }
            set { SetValue(() => IsBusy, value); }
        }

        public int Progress
        {
            get { return GetValue(() => Progress); }
            set { SetValue(() => Progress, value); }
        }

        public int RecordCount
        {
            get { return GetValue(() => RecordCount); }
            set { SetValue(() => RecordCount, value); }
        }

        public int CurrentPageIndex
        {
            get { return GetValue(() => CurrentPageIndex); }
            set { SetValue(() => CurrentPageIndex, value); }
        }

        public int PageSize
        {
            get { return GetValue(() => PageSize); }
            set { SetValue(() => PageSize, value); }
        }

        public abstract void Query();

        /// <summary>
        /// One column per visible [Properties] property of T, ordered by SortId.
        /// </summary>
        public GridDefinition GetGridDefinition<T>()
        {
            GridDefinition definition = new GridDefinition();
            foreach (var property in typeof(T).GetProperties())
            {
                PropertiesAttribute attribute = (PropertiesAttribute)Attribute.GetCustomAttribute(property, typeof(PropertiesAttribute));
                if (attribute != null && attribute.Visible)
                {
                    definition.Columns.Add(new GridColumn { Name = property.Name, Properties = attribute });
                }
            }
            definition.Columns.Sort((a, b) => a.Properties.SortId.CompareTo(b.Properties.SortId));
            return definition;
        }

        public void ShowToast(string text, ToastMode mode)
        {
            MessageBox.Show(text, mode.ToString());
        }

        public void ShowMessageBox(string text)
        {
            MessageBox.Show(text);
        }

        /// <summary>
        /// Opens TDialog modally in the given mode once loaded has filled its logic. When loaded
        /// throws, the dialog is not shown and the answer has code -99 (record no longer exists).
        /// TDialog is a BizViewForDialog; a constraint naming it would keep this class from loading
        /// under Mono, which has no WPF.
        /// </summary>
        public ExecuteResult ShowDialog<TDialog>(OperationMode mode, AuthorityLevel level, Action<object, BizLogicForDialog> loaded)
            where TDialog : new()
        {
            BizViewForDialog dialog = (BizViewForDialog)(object)new TDialog();
            BizLogicForDialog logic = (BizLogicForDialog)dialog.DataContext;
            logic.OperationMode = mode;
            logic.ValidationCheck = dialog.HasValidationError;
            try
            {
                loaded(dialog, logic);
            }
            catch (Exception e)
            {
                dialog.Close();
                return new ExecuteResult { error_code = -99, error_msg = e.Message };
            }
            dialog.ShowDialog();
            return logic.Result;
        }
    }

    public delegate void ServiceExecuteEventHandler(object sender, ServiceExecuteEventArgs e);

    public class ServiceExecuteEventArgs : EventArgs
    {
        public ExecuteResult ExecuteResult { get; set; }
    }

    public class BizService
    {
        /// <summary>
        /// Runs beforeExecute and process for each item, the item as sender; stops at the first
        /// result whose code is not 0 and returns it, else success.
        /// </summary>
        public ExecuteResult BatchProcess(IList items, ServiceExecuteEventHandler beforeExecute, ServiceExecuteEventHandler process, OperationMode mode)
        {
            foreach (object item in items)
            {
                ServiceExecuteEventArgs e = new ServiceExecuteEventArgs();
                if (beforeExecute != null)
                {
                    beforeExecute(item, e);
                }
                process(item, e);
                if (e.ExecuteResult != null && e.ExecuteResult.GetCode() != 0)
                {
                    return e.ExecuteResult;
                }
            }
            return new ExecuteResult();
        }
    }
}

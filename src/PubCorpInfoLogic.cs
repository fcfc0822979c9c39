/*
 * Drives the corporation list screen. The constructor sets the grid definition and creates the
 * filter options. Query reads those filters on a BackgroundWorker, asks the service for one page
 * and copies the rows and count into bindable properties. The view, add, edit and delete commands
 * check the grid selection and authority, and the dialog commands open the dialog with a callback
 * that fills it; view and edit re-fetch the record and compare it with the grid row. Add, edit and
 * delete re-run Query after a successful change, and IsBusy keeps queries from overlapping.
 */
namespace Lorrolor.PubData.PubCorpInfo
{
    using TORREBEX.WPF.Core;
    using TORREBEX.WPF.Controls;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;
    using Lorrolor.Common.Core;
    using Lorrolor.Common.Utils;

    public class PubCorpInfoLogic : BizLogicForModule
    {
        /// <summary>
        /// Shared by Query's worker, the dialog callbacks and the delete command.
        /// </summary>
        public PubCorpInfoService service = new PubCorpInfoService();

        public PubCorpInfoLogic(PluginBase plugin)
        {
            this.Plugin = plugin;

            // Built for PubCorpInfoData, the row type that Query places in GridItemsSource.
            this.GridDefinition = GetGridDefinition<PubCorpInfoData>();

            // Query calls GetValue on each option without a null check, so these must exist before
            // any query runs.
            PrepareFilterOptions();
        }

        /// <summary>
        /// 公司编号
        /// </summary>
        [FilterOption(LabelContent = "公司编号")]
        public TextBoxFilterOption CorpId
        {
           // Like every bindable property here, the value lives in the base class store keyed by
           // this property's expression.
           get { return GetValue(() => CorpId); }
           set { SetValue(() => CorpId, value); }
        }
        
        /// <summary>
        /// 公司名称
        /// </summary>
        [FilterOption(LabelContent = "公司名称")]
        public TextBoxFilterOption CorpName
        {
           get { return GetValue(() => CorpName); }
           set { SetValue(() => CorpName, value); }
        }
        
        /// <summary>
        /// 节点编号
        /// </summary>
        [FilterOption(LabelContent = "节点编号")]
        public TextBoxFilterOption CorpNodeId
        {
           get { return GetValue(() => CorpNodeId); }
           set { SetValue(() => CorpNodeId, value); }
        }
        
        /// <summary>
        /// 有效状态
        /// </summary>
        [FilterOption(LabelContent = "有效状态")]
        public ComboBoxFilterOption Isvalid
        {
           get { return GetValue(() => Isvalid); }
           set { SetValue(() => Isvalid, value); }
        }
        public void PrepareFilterOptions()
        {
            this.CorpId = new TextBoxFilterOption();
            this.CorpName = new TextBoxFilterOption();
            this.CorpNodeId = new TextBoxFilterOption();
            // The status list is built from EnumIsValid's values, headed by a 'please select'
            // entry given an empty value; Query treats an empty selection as no status filter.
            var isvalid = global::Lorrolor.Common.Core.SelectItemHelper.UseAll(EnumHelper.ToSelectItem<EnumIsValid>(), "", "请选择");
            this.Isvalid = new ComboBoxFilterOption(isvalid);
        }
        /// <summary>
        /// 数据显示表格定义
        /// </summary>
        public GridDefinition GridDefinition
        {
           get { return GetValue(() => GridDefinition); }
           set { SetValue(() => GridDefinition, value); }
        }

        /// <summary>
        /// 当前页的数据源
        /// </summary>
        public List<PubCorpInfoData> GridItemsSource
        {
            get { return GetValue(() => GridItemsSource); }
            set { SetValue(() => GridItemsSource, value); }
        }

        /// <summary>
        /// 列表中选中的业务对象数据
        /// 当GridSelectedItems通过SelectionMode支持多选时，则绑定该属性返回选中的第一条记录，并作为详细信息显示
        /// </summary>
        public PubCorpInfoData GridSelected
        {
            get { return GetValue(() => GridSelected); }
            set { SetValue(() => GridSelected, value); }
        }

        /// <summary>
        /// 多选时列表中选中的业务对象数据（注意和非多选时的区别）
        /// 当GridViewLogic中通过SelectionMode定义的选中模式为SelectionMode.Multiple时
        /// 则一定要对该属性进行绑定
        /// 因为存在某些XBap程序（或老的WPF版本不支持对选中的Items的绑定）
        /// ListBox控件未提供直接读取当前选中的Items对象的属性，只能通过事件方法的参数读取
        /// </summary>
        public IList GridSelectedItems
        {
            get { return GetValue(() => GridSelectedItems); }
            set { SetValue(() => GridSelectedItems, value); }
        }

        /// <summary>
        /// 查看命令
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                // A fresh command is built on each get; its argument is ignored and it works from
                // the current selection.
                return new RelayCommand<PubCorpInfoLogic>(model =>
                {
                    if (this.GridSelected == null)
                    {
                        ShowToast("请选择一条记录！", ToastMode.Warning);
                        return;
                    }

                    // More than one checked row stops the command, since GridSelected alone would
                    // show only the first of them.
                    if (this.GridSelectedItems.Count > 1)
                    {
                        ShowToast("请选择一条记录！", ToastMode.Warning);
                        return;
                    }

                    // A negative node number is refused before the service is contacted.
                    if (this.GridSelected.corp_nodeid < 0)
                    {
                        ShowMessageBox("节点编号不能为负数");
                        return;
                    }

                    // Opens the dialog in view mode with no authority requirement; the callback
                    // receives its logic object and fills it, and the result is examined after the
                    // call returns.
                    ExecuteResult result = this.ShowDialog<PubCorpInfoDialog>(OperationMode.View,
                        AuthorityLevel.None,
                        (sender, logic) =>
                        {
                            PubCorpInfoDialogLogic dialog = logic as PubCorpInfoDialogLogic;

                            if (dialog != null)
                            {
                                //Primary Key
                                dialog.DataEntity = service.Get(this.GridSelected.corp_id);

                                //重新查询后再检查记录的关键字段是否发生变化，以决定是否提示记录不存在
                                if (dialog.DataEntity.corp_id != this.GridSelected.corp_id ||
                                     dialog.DataEntity.corp_name != this.GridSelected.corp_name ||
                                     dialog.DataEntity.corp_name_ab != this.GridSelected.corp_name_ab ||
                                     dialog.DataEntity.corp_nodeid != this.GridSelected.corp_nodeid ||
                                     dialog.DataEntity.corp_type != this.GridSelected.corp_type ||
                                     dialog.DataEntity.isvalid != this.GridSelected.isvalid)
                                {
                                    // Any mismatch in the six compared fields, such as a renamed
                                    // company, abandons filling the dialog by throwing.
                                    throw new Exception();
                                }

                                // SourceEntity gets a deep copy taken before rendering, so it
                                // keeps the fetched values even if DataEntity is changed.
                                dialog.SourceEntity = Tools.Clone(dialog.DataEntity, CloneMode.Deep);
                                dialog.RenderData(dialog.DataEntity);
                            }
                        });

                    if (result != null)
                    {
                        // -99 is the code this screen reports as a record that no longer exists;
                        // view mode ignores all other codes.
                        if (result.GetCode() == -99)
                        {
                            ShowMessageBox("该记录不存在，请重新查询");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 增加命令
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand<PubCorpInfoLogic>(AddCommandProcess);
            }
        }

        void AddCommandProcess(PubCorpInfoLogic model)
        {
            // Adding needs XGrade authority; without it the method returns before any dialog
            // opens.
            if (!Authority.Check(this.Module, AuthorityLevel.XGrade))
                return;

            ExecuteResult result = this.ShowDialog<PubCorpInfoDialog>(OperationMode.Add,
                AuthorityLevel.XGrade,
                (sender, logic) =>
                {
                    PubCorpInfoDialogLogic dialog = logic as PubCorpInfoDialogLogic;

                    if (dialog != null)
                    {
                        // A blank record is rendered with no fetch, comparison or SourceEntity
                        // copy, unlike view and edit.
                        dialog.DataEntity = new PubCorpInfoData();
                        dialog.RenderData(dialog.DataEntity);
                    }
                });

            if (result != null)
            {
                // Code 0 means the record was saved, so the list is queried again to show it; any
                // other code shows the service's message.
                if (result.GetCode() == 0)
                {
                    ShowToast("数据新增成功", ToastMode.Success);
                    Query();
                }
                else
                {
                    ShowMessageBox(result.GetMessage());
                }
            }
        }

        /// <summary>
        /// 编辑命令
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                // Follows the view command's checks, adds an XGrade authority check and reports
                // the save result.
                return new RelayCommand<PubCorpInfoLogic>(model =>
                {
                    if (this.GridSelected == null)
                    {
                        ShowToast("请选择一条记录！", ToastMode.Warning);
                        return;
                    }

                    // Only one row may be edited; a multi-selection stops here.
                    if (this.GridSelectedItems.Count > 1)
                    {
                        ShowToast("请选择一条记录！", ToastMode.Warning);
                        return;
                    }

                    // Authority is checked after the selection checks, so a missing selection is
                    // reported even to users without rights.
                    if (!Authority.Check(this.Module, AuthorityLevel.XGrade))
                        return;

                    if (this.GridSelected.corp_nodeid < 0)
                    {
                        ShowMessageBox("节点编号不能为负数");
                        return;
                    }

                    // Opens in update mode, requiring XGrade again at the dialog level.
                    ExecuteResult result = this.ShowDialog<PubCorpInfoDialog>(OperationMode.Update,
                        AuthorityLevel.XGrade,
                        (sender, logic) =>
                        {
                            PubCorpInfoDialogLogic dialog = logic as PubCorpInfoDialogLogic;

                            if (dialog != null)
                            {
                                //Primary Key
                                dialog.DataEntity = service.Get(this.GridSelected.corp_id);

                                //重新查询后再检查记录的关键字段是否发生变化，以决定是否提示记录不存在
                                if (dialog.DataEntity.corp_id != this.GridSelected.corp_id ||
                                     dialog.DataEntity.corp_name != this.GridSelected.corp_name ||
                                     dialog.DataEntity.corp_name_ab != this.GridSelected.corp_name_ab ||
                                     dialog.DataEntity.corp_nodeid != this.GridSelected.corp_nodeid ||
                                     dialog.DataEntity.corp_type != this.GridSelected.corp_type ||
                                     dialog.DataEntity.isvalid != this.GridSelected.isvalid)
                                {
                                    // Throws on the same six-field mismatch as the view command,
                                    // before any edit can start from changed data.
                                    throw new Exception();
                                }

                                // The deep copy is the before-image of the record; DataEntity is
                                // the instance the dialog renders and edits.
                                dialog.SourceEntity = Tools.Clone(dialog.DataEntity, CloneMode.Deep);
                                dialog.RenderData(dialog.DataEntity);
                            }
                        });

                    if (result != null)
                    {
                        // Example: 0 shows a success toast and re-queries, -99 asks the user to
                        // query again, and any other code shows the returned message.
                        if (result.GetCode() == 0)
                        {
                            ShowToast("数据保存成功", ToastMode.Success);
                            Query();
                        }
                        else if (result.GetCode() == -99)
                        {
                            ShowMessageBox("该记录不存在，请重新查询");
                        }
                        else
                        {
                            ShowMessageBox(result.GetMessage());
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 本模块自己的删除方法
        /// 根据自己模块的需求进行个性化处理
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // The int parameter is never read; the rows come from GridSelectedItems, so unlike
                // view and edit, several rows can be deleted in one go.
                return new RelayCommand<int>(id =>
                {
                    if (this.GridSelected == null)
                    {
                        ShowToast("请选择一条记录！", ToastMode.Warning);
                        return;
                    }

                    // Deletion needs XXGrade, a separate level from the XGrade used by add and
                    // edit.
                    if (!Authority.Check(this.Module, AuthorityLevel.XXGrade))
                        return;

                    // Example: three checked rows get the plural prompt and one row gets the
                    // singular; anything but OK ends without calling the service.
                    if (HsMessageBox.Show(this.GridSelectedItems.Count > 1 ? "您确定要删除这些记录吗？" : "您确定要删除这条记录吗？",
                                                        "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // Passes the whole selection to the batch delete, whose handler calls
                        // Delete with one row at a time.
                        ExecuteResult result = service.DeleteAll(this.GridSelectedItems);

                        if (result != null)
                        {
                            // Success is checked through error_code here, where the other commands
                            // call GetCode.
                            if (result.error_code == 0)
                            {
                                ShowToast("数据删除成功", ToastMode.Success);
                                Query();
                            }
                            else
                            {
                                ShowMessageBox(result.GetMessage());
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 根据查询条件查新符合的业务对象列表
        /// </summary>
        public ICommand QueryCommand
        {
            // Ignores its argument; each execution goes through the busy check in Query.
            get { return new RelayCommand<PubCorpInfoLogic>(model => Query()); }
        }

        /// <summary>
        /// 根据查询条件查新符合的业务对象列表
        /// </summary>
        public override void Query()
        {
            // While a query is running, a new one is dropped rather than queued, so rapid clicks
            // start only one worker.
            if (IsBusy)
            {
                return;
            }

            // A new worker per query keeps the handlers below from being attached more than once.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            // Runs off the UI thread: it reads the filters, validates the ids and stores the
            // service's page in _args.Result. A page index below 1 is sent as 1, empty id filters
            // are sent as 0 and as empty text, and the id texts also fill the service's
            // account_name and broker_name parameters.
            worker.DoWork += (sender, _args) =>
            {
                BackgroundWorker w = (BackgroundWorker)sender;
                // Reporting 0 first raises ProgressChanged on the UI thread, resetting Progress
                // for the new run.
                w.ReportProgress(0);

                int validcode;

                // Status mapping: no selection sends 0, the disabled value ty sends -1, and any
                // other value such as 1 sends 1, which leaves 0 to mean no status filter.
                if (string.IsNullOrEmpty(Isvalid.GetValue()))
                {
                    validcode = 0;
                }
                else if (Convert.ToInt32(Isvalid.GetValue()) == (int)EnumIsValid.ty)
                {
                    validcode = -1;
                }
                else
                {
                    validcode = 1;
                }

                // A company or node number that is not an integer, or too big for Int32, ends the
                // query with no result, so the grid keeps its previous rows and no message is shown.
                if ((!string.IsNullOrEmpty(CorpId.GetValue()) && (!Regex.IsMatch(CorpId.GetValue(), @"^[+-]?[0-9]\d*$") || !int.TryParse(CorpId.GetValue(), out _)))
                     || (!string.IsNullOrEmpty(CorpNodeId.GetValue()) && (!Regex.IsMatch(CorpNodeId.GetValue(), @"^[+-]?[0-9]\d*$") || !int.TryParse(CorpNodeId.GetValue(), out _))))
                    return;


                // 此语句将在后台线程中运行
                _args.Result = service.GetList(this.CorpName.GetValue(),
                                               validcode,
                                               this.CurrentPageIndex < 1 ? 1 : this.CurrentPageIndex,
                                               this.PageSize,
                                               String.IsNullOrEmpty(CorpNodeId.GetValue()) ? 0 : Convert.ToInt32(CorpNodeId.GetValue()),
                                               String.IsNullOrEmpty(CorpId.GetValue())?0:Convert.ToInt32(CorpId.GetValue()),
                                               String.IsNullOrEmpty(CorpId.GetValue())?string.Empty:CorpId.GetValue(),
                                               String.IsNullOrEmpty(CorpNodeId.GetValue()) ? string.Empty : CorpNodeId.GetValue());



            };
            worker.ProgressChanged += (obj, _args) =>
            {
                Progress = _args.ProgressPercentage;
            };
            worker.RunWorkerCompleted += (obj, _args) =>
            {
                try
                {
                    // If DoWork threw, reading Result raises that error here; the catch rethrows
                    // it and finally still clears IsBusy.
                    QueryResult<List<PubCorpInfoData>> queryResult = _args.Result as QueryResult<List<PubCorpInfoData>>;

                    if (queryResult != null)
                    {
                        // rows holds only the requested page, while row_count is copied into
                        // RecordCount.
                        GridItemsSource = queryResult.rows;
                        RecordCount = queryResult.row_count;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Clearing IsBusy in finally keeps one failed query from blocking every later
                    // one through the check at the top.
                    IsBusy = false;
                }
            };
            // Set on the calling thread before the worker starts, so a call made before DoWork
            // begins is already refused.
            IsBusy = true;
            worker.RunWorkerAsync();
        }
    }

}

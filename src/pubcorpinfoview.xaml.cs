/*
 * Module view for company info. When the plugin opens, it builds a two-level side menu whose leaf
 * points at PubCorpInfoLogic, and selecting a node with a type switches to that logic. When the
 * plugin closes, the logic cached under the first inner parameter is removed and a garbage
 * collection is forced.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lorrolor.Common.Core;
using TORREBEX.WPF.Core;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Reflection;

namespace Lorrolor.PubData.PubCorpInfo
{
    /// <summary>
    /// Interaction logic for PubCorpInfoView.xaml
    /// </summary>
    public partial class PubCorpInfoView : BizViewForModule
    {
        public PubCorpInfoView()
        {
            InitializeComponent();
            
        }
        protected override void OnPluginOpened(RoutedEventArgs e)
        {
            base.OnPluginOpened(e);
            // Only the root's children are bound, so the root node itself does not appear in the
            // side bar.
            TreeModel root = GetTreeMenu(base.PluginTitle);
            this.SideBar.ItemsSource = root.Children;
        }
        protected TreeModel GetTreeMenu(String RootName = "")
        {
            TreeModel tree = new TreeModel();
            tree.Id = this.module.ModuleCode;
            // An empty title falls back to a default menu name.
            tree.Name = String.IsNullOrEmpty(RootName) ? "功能菜单":RootName;
            tree.Children = new List<TreeModel>();
            // One grouping node with one leaf under it; only the leaf is built with a logic type.
            TreeModel business = new TreeModel("","[业务模块名]", tree, null, false, true, null);
             business.Children = new List<TreeModel>
                    {
                           new TreeModel("PubCorpInfo","[子业务]", business, typeof(PubCorpInfoLogic), true, true, null)
                           
                };
            tree.Children.Add(business); //模块根节点本身是个功能节点，这里直接在后面添加子项，主要是与其它方式对接的时候更方便
            return tree;
        }

        protected override void OnPluginClosed(RoutedEventArgs e)
        {
            //插件关闭的时候，释放重量级的业务逻辑对象，不重要的或轻量级的对象可以不处理，以避免重新打开时再重新创建，降低运行效率
            String instanceKey = (String)this.InnerParams[0];
            // The first inner parameter is the key this module's logic was cached under; without
            // one there is nothing to release, though the framework still closes the plugin.
            if(String.IsNullOrEmpty(instanceKey))
            {
                base.OnPluginClosed(e);
                return;
            }
            // Removing the entry leaves no cached logic under this key.
            if(BizLogicCache.Keys.Contains(instanceKey))
            {
               BizLogicCache.Remove(instanceKey); 
            }
             GC.Collect();
             base.OnPluginClosed(e);
        }

        private void SideBar_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var model = (TreeModel)e.NewValue;
            // Nodes whose Type is null are ignored when selected.
            if (model.Type != null)
            {
                this.SwitchLogic(model,Assembly.GetExecutingAssembly());
            }
        }


    }
}

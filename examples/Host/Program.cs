// Host example: does the part of the program that loads this plug-in, and no more. Sign-in is not
// rebuilt, so the host grants the module its rights itself.
namespace Host
{
    using System;
    using System.Windows;
    using Lorrolor.PubData.PubCorpInfo;
    using TORREBEX.WPF.Core;

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            PluginBase plugin = new PluginBase
            {
                Title = "公司信息",
                Module = new ModuleInfo { ModuleCode = "PubCorpInfo", Level = AuthorityLevel.XXGrade },
                // The first inner parameter is the key the module's logic is cached under.
                InnerParams = new object[] { "PubCorpInfo.Main" }
            };
            PubCorpInfoView view = new PubCorpInfoView();
            Window window = new Window { Title = plugin.Title, Content = view, Width = 1200, Height = 700 };
            window.ContentRendered += (sender, e) => view.OpenPlugin(plugin);
            window.Closed += (sender, e) => view.ClosePlugin();
            application.Run(window);
        }
    }
}

/*
 * Code-behind for the company info dialog: it loads the XAML content and sets a new
 * PubCorpInfoDialogLogic as the data context, which holds the fields and commands.
 */
using Lorrolor.Common.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TORREBEX.WPF.Core;

namespace Lorrolor.PubData.PubCorpInfo
{
    public partial class PubCorpInfoDialog : BizViewForDialog
    {
        public PubCorpInfoDialog()
        {
            InitializeComponent();
            this.DataContext = new PubCorpInfoDialogLogic();
        }
    }
}

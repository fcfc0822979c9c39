/*
 * Puts four companies where PubCorpInfoLogic's query can find them, then checks the rows that the
 * query shows for a name filter, a page, a status filter and a bad id. Each test builds a logic
 * object with NameFiltered and calls Run. Run starts the query while UiThread is the current
 * context, waits until IsBusy clears, and then fails the test if a callback on UiThread threw.
 */
namespace Lorrolor.PubData.PubCorpInfo.Tests
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using TORREBEX.WPF.Core;
    using Xunit;

    /// <summary>
    /// The query job, through PubCorpInfoLogic as the program joins it, over records added through
    /// the service.
    /// </summary>
    public class QueryTests
    {
        static QueryTests()
        {
            // The first three names begin with the filter text and 104's does not, so a
            // name-filtered query should return only 101 to 103, with 102 the only invalid one.
            PubCorpInfoService service = new PubCorpInfoService();
            service.Add(new PubCorpInfoData { corp_id = 101, corp_name = "查询公司甲", isvalid = 1 });
            service.Add(new PubCorpInfoData { corp_id = 102, corp_name = "查询公司乙", isvalid = 0 });
            service.Add(new PubCorpInfoData { corp_id = 103, corp_name = "查询公司丙", isvalid = 1 });
            service.Add(new PubCorpInfoData { corp_id = 104, corp_name = "别家", isvalid = 0 });
        }

        private static PubCorpInfoLogic NameFiltered()
        {
            PubCorpInfoLogic logic = new PubCorpInfoLogic(new PluginBase());
            logic.CorpName.Value = "查询公司";
            return logic;
        }

        private static async Task Run(PubCorpInfoLogic logic)
        {
            UiThread ui = new UiThread();
            SynchronizationContext previous = SynchronizationContext.Current;
            // UiThread is current only while Query starts, so the query's callbacks can post to
            // it, and the test's own awaits then go back to the previous context.
            SynchronizationContext.SetSynchronizationContext(ui);
            logic.Query();
            SynchronizationContext.SetSynchronizationContext(previous);
            // The query finishes in the background, so this checks IsBusy every 10 ms until it
            // clears.
            while (logic.IsBusy)
            {
                await Task.Delay(10);
            }
            // Post holds this same lock while a callback runs, so Error is read only after that
            // callback has finished.
            lock (ui)
            {
                Assert.Null(ui.Error);
            }
        }

        /// <summary>
        /// Runs the worker's progress and completion handlers as the UI thread would, and keeps
        /// what they throw, which would crash the program there.
        /// </summary>
        private class UiThread : SynchronizationContext
        {
            public Exception Error;

            /// <summary>
            /// Runs the callback at once on the calling thread instead of queuing it, and keeps
            /// only the latest exception it caught.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (this)
                {
                    try
                    {
                        callback(state);
                    }
                    catch (Exception ex)
                    {
                        Error = ex;
                    }
                }
            }
        }

        [Fact]
        public async Task NameFilterAndPaging()
        {
            PubCorpInfoLogic logic = NameFiltered();
            await Run(logic);
            Assert.Equal(new[] { 101, 102, 103 }, logic.GridItemsSource.Select(r => r.corp_id));

            logic.PageSize = 2;
            // With two rows per page, page 2 holds only the third match, 103, while RecordCount
            // still counts all three matches.
            logic.CurrentPageIndex = 2;
            await Run(logic);
            Assert.Equal(103, logic.GridItemsSource.Single().corp_id);
            Assert.Equal(3, logic.RecordCount);
        }

        [Fact]
        public async Task StatusFilter()
        {
            PubCorpInfoLogic logic = NameFiltered();
            logic.Isvalid.SelectedItem = logic.Isvalid.Items.Single(i => i.Value == "0");
            await Run(logic);
            Assert.Equal(new[] { 102 }, logic.GridItemsSource.Select(r => r.corp_id));

            logic.Isvalid.SelectedItem = logic.Isvalid.Items.Single(i => i.Value == "1");
            await Run(logic);
            Assert.Equal(new[] { 101, 103 }, logic.GridItemsSource.Select(r => r.corp_id));
        }

        [Fact]
        public async Task NonNumberOrOversizedCompanyIdLeavesGrid()
        {
            PubCorpInfoLogic logic = NameFiltered();
            await Run(logic);
            var rows = logic.GridItemsSource;

            // Neither "1a" nor the eleven-digit id should replace the grid, so the same list
            // instance and the count from the earlier run must remain.
            logic.CorpId.Value = "1a";
            await Run(logic);
            Assert.Same(rows, logic.GridItemsSource);
            Assert.Equal(3, logic.RecordCount);

            logic.CorpId.Value = "99999999999";
            await Run(logic);
            Assert.Same(rows, logic.GridItemsSource);
        }
    }
}

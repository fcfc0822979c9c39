/*
 * Wraps the corporation back-end calls: each method builds a payload and sends it synchronously
 * through ServiceCall under one of the operation numbers below, returning the typed reply. The
 * list logic calls GetList from its background query, Get from the dialog callbacks, and DeleteAll
 * for the grid's selected rows.
 */
namespace Lorrolor.PubData.PubCorpInfo
{
    using Lorrolor.Common.Core;
    using Lorrolor.Common.Utils;
    using TORREBEX.WPF.Core;
    using System.Collections;
    using System.Collections.Generic;

    public class PubCorpInfoService : BizService
    {
        /// <summary>
        /// Operation numbers sent with each payload; each non-batch method uses exactly one of
        /// them.
        /// </summary>
        private const int LS_QUERY = 5191002;
        private const int LS_ADD = 5191001;
        private const int LS_UPDATE = 5191004;
        private const int LS_DELETE = 5191005;
        private const int LS_GET = 5191003;

        //模糊查询企业的方法
        public QueryResult<List<PubCorpInfoData>> GetList(string corp_name, 
                                                         int isvalid, 
                                                         int page_index, 
                                                         int page_size,
                                                         int corp_nodeid,
                                                         int corp_id,
                                                         string account_name,
                                                         string broker_name)
        {
            
            // The page becomes a zero-based row offset: page 3 with page_size 20 gives begin_row
            // 40 and fetch_rows 20, and page 1 gives 0. The anonymous object's member names form
            // the payload sent.
            var data = new { corp_name=corp_name,
                             isvalid=isvalid,  
                             begin_row=(page_index - 1) * page_size, 
                             fetch_rows=page_size,
                             corp_nodeid = corp_nodeid,
                             corp_id=corp_id,
                             account_name=account_name,
                             broker_name=broker_name
                         };

            return ServiceCall.SyncSend<object, QueryResult<List<PubCorpInfoData>>>(LS_QUERY, data);
        }

        //查找相应的企业
        public PubCorpInfoData Get(int corp_id)
        {
            // Only the key is sent; the caller compares the reply with its grid row.
            var data = new { corp_id = corp_id };
            
            return ServiceCall.SyncSend<object, PubCorpInfoData>(LS_GET, data);
        }

        public ExecuteResult Update(PubCorpInfoData data)
        {
            return ServiceCall.SyncSend<PubCorpInfoData, ExecuteResult>(LS_UPDATE, data);
        }

        public ExecuteResult Delete(PubCorpInfoData data)
        {
            return ServiceCall.SyncSend<PubCorpInfoData, ExecuteResult>(LS_DELETE, data);
        }


        /// <summary>
        /// 批量删除方法
        /// </summary>
        /// <param name="data">要批量删除的记录</param>
        /// <param name="beforeExecute">执行之前的自定义操作</param>
        /// <returns>执行结果，是否成功，是具体如何不成功的说明</returns>
        public ExecuteResult DeleteAll(IList data, ServiceExecuteEventHandler beforeExecute = null)
        {
            // The handler casts sender to a row, so any other item reaches Delete as null, and it
            // stores Delete's result in the event args.
            return this.BatchProcess(data, beforeExecute, delegate(object sender, ServiceExecuteEventArgs e)
            {
                e.ExecuteResult = this.Delete(sender as PubCorpInfoData);
            }, OperationMode.Delete);
        }

        public ExecuteResult Add(PubCorpInfoData data)
        {
            return ServiceCall.SyncSend<PubCorpInfoData, ExecuteResult>(LS_ADD, data);
        }

    }

}

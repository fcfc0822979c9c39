// Stand-in for the business server (not the real one): the company functions 5191001 to 5191005,
// in memory and in process, records kept by corp_id.
namespace Lorrolor.Common.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using TORREBEX.WPF.Core;

    internal static class CorpServer
    {
        private static readonly SortedDictionary<int, JObject> records = new SortedDictionary<int, JObject>();

        /// <summary>
        /// Answers one JSON request with JSON; a lock guards the store, since queries come from a
        /// worker thread.
        /// </summary>
        public static string Handle(int function, string request)
        {
            JObject data = JToken.Parse(request) as JObject ?? new JObject();
            // Whole numbers are kept as integers, as the server's numeric columns give them back
            // ("5", not "5.0").
            foreach (JValue value in data.PropertyValues().OfType<JValue>().Where(v => v.Type == JTokenType.Float && (double)v % 1 == 0).ToList())
            {
                value.Value = (long)(double)value;
            }
            int id = (int?)data["corp_id"] ?? 0;
            JObject record;
            lock (records)
            {
                switch (function)
                {
                    case 5191001:
                        if (records.ContainsKey(id))
                        {
                            return Answer(1, "公司编号已存在：" + id);
                        }
                        records[id] = data;
                        return Answer(0, null);
                    case 5191002:
                        return Query(data, id);
                    case 5191003:
                        return records.TryGetValue(id, out record) ? record.ToString() : new JObject(new JProperty("corp_id", 0)).ToString();
                    case 5191004:
                        if (!records.ContainsKey(id))
                        {
                            return Answer(1, "公司不存在：" + id);
                        }
                        records[id] = data;
                        return Answer(0, null);
                    case 5191005:
                        return records.Remove(id) ? Answer(0, null) : Answer(1, "公司不存在：" + id);
                    default:
                        return Answer(1, "未知的功能号：" + function);
                }
            }
        }

        /// <summary>
        /// The records matching every filter, ordered by corp_id, from begin_row taking fetch_rows.
        /// isvalid 0 means all, -1 stopped, 1 enabled; corp_id and corp_nodeid filter when not 0.
        /// </summary>
        private static string Query(JObject data, int corpId)
        {
            string name = (string)data["corp_name"] ?? string.Empty;
            int isvalid = (int?)data["isvalid"] ?? 0;
            int nodeId = (int?)data["corp_nodeid"] ?? 0;
            List<JObject> matches = records.Values.Where(r =>
                ((string)r["corp_name"] ?? string.Empty).Contains(name)
                && (isvalid == 0 || (int)r["isvalid"] == (isvalid < 0 ? 0 : 1))
                && (corpId == 0 || (int)r["corp_id"] == corpId)
                && (nodeId == 0 || (decimal)r["corp_nodeid"] == nodeId)).ToList();
            JArray rows = new JArray(matches.Skip((int)data["begin_row"]).Take((int)data["fetch_rows"]));
            return new JObject(new JProperty("rows", rows), new JProperty("row_count", matches.Count)).ToString();
        }

        private static string Answer(int code, string message)
        {
            return JsonConvert.SerializeObject(new ExecuteResult { error_code = code, error_msg = message });
        }
    }
}

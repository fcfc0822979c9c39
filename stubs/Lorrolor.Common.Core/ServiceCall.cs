// Stand-in for the program's framework (not the real one): the call to the business server, which
// here is the in-process stand-in CorpServer.
namespace Lorrolor.Common.Core
{
    using Newtonsoft.Json;

    public static class ServiceCall
    {
        /// <summary>
        /// Sends the request as JSON and reads the JSON answer back, so that, as over a wire,
        /// no caller shares an object with the server's store.
        /// </summary>
        public static TResp SyncSend<TReq, TResp>(int function, TReq data)
        {
            return JsonConvert.DeserializeObject<TResp>(CorpServer.Handle(function, JsonConvert.SerializeObject(data)));
        }
    }
}

/*
 * Adds, reads, updates and deletes companies through PubCorpInfoService and checks the result code
 * and the stored row after each call. A result code of 0 means success, and any other value means
 * the call was refused. xUnit builds a new instance for each test, so each test has its own
 * service object, and each test uses its own company ids.
 */
namespace Lorrolor.PubData.PubCorpInfo.Tests
{
    using System.Collections.Generic;
    using Xunit;

    /// <summary>
    /// Add, get, update and delete through PubCorpInfoService on the stand-in server.
    /// </summary>
    public class ServiceTests
    {
        private readonly PubCorpInfoService service = new PubCorpInfoService();

        [Fact]
        public void AddThenGet_TakenIdRefused()
        {
            Assert.Equal(0, service.Add(new PubCorpInfoData { corp_id = 201, corp_name = "新增公司", corp_type = 2, corp_nodeid = 7 }).GetCode());

            PubCorpInfoData got = service.Get(201);
            Assert.Equal("新增公司", got.corp_name);
            Assert.Equal(2m, got.corp_type);
            Assert.Equal(7m, got.corp_nodeid);

            // A second Add with an id already taken must return a nonzero code and leave the first
            // row's name in place.
            Assert.NotEqual(0, service.Add(new PubCorpInfoData { corp_id = 201, corp_name = "重复" }).GetCode());
            Assert.Equal("新增公司", service.Get(201).corp_name);
        }

        [Fact]
        public void UpdateSeenByLaterGet()
        {
            service.Add(new PubCorpInfoData { corp_id = 202, corp_name = "旧名" });
            PubCorpInfoData data = service.Get(202);
            data.corp_name = "新名";

            Assert.Equal(0, service.Update(data).GetCode());
            Assert.Equal("新名", service.Get(202).corp_name);
        }

        [Fact]
        public void DeleteAll_RemovesEveryRow_StopsAtRowThatIsGone()
        {
            service.Add(new PubCorpInfoData { corp_id = 203 });
            service.Add(new PubCorpInfoData { corp_id = 204 });

            Assert.Equal(0, service.DeleteAll(new List<PubCorpInfoData> { service.Get(203), service.Get(204) }).GetCode());
            // A Get for a deleted id still returns an object, but its corp_id is 0.
            Assert.Equal(0, service.Get(203).corp_id);
            Assert.Equal(0, service.Get(204).corp_id);

            service.Add(new PubCorpInfoData { corp_id = 205 });
            var rows = new List<PubCorpInfoData> { new PubCorpInfoData { corp_id = 203 }, service.Get(205) };
            // Row 203 is already gone, so DeleteAll fails on it, and row 205, which comes after
            // it, is still present.
            Assert.NotEqual(0, service.DeleteAll(rows).GetCode());
            Assert.Equal(205, service.Get(205).corp_id);
        }
    }
}

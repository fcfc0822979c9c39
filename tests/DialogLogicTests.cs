/*
 * Unit tests for the company dialog logic: each test builds a PubCorpInfoDialogLogic in a chosen
 * mode, then either calls RenderData or assigns its bound properties. It then checks the display
 * values and the fields written into DataEntity. A rejected input is expected to throw
 * ValidationException and leave the last accepted value in DataEntity.
 */
namespace Lorrolor.PubData.PubCorpInfo.Tests
{
    using TORREBEX.WPF.Core;
    using Xunit;

    /// <summary>
    /// PubCorpInfoDialogLogic: what RenderData shows in each mode, and the field rules of its setters.
    /// </summary>
    public class DialogLogicTests
    {
        /// <summary>
        /// The mode is set in the initializer, before any setter runs, because the expected CorpId
        /// rules differ between Add and Update.
        /// </summary>
        private static PubCorpInfoDialogLogic Dialog(OperationMode mode)
        {
            return new PubCorpInfoDialogLogic { OperationMode = mode };
        }

        [Fact]
        public void RenderData_AddMode()
        {
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Add);
            // RenderData gets the dialog's own fresh entity. In Add mode the test expects an
            // enabled id box, an empty id, and the first type item "1" written back as corp_type
            // 1m.
            dialog.RenderData(dialog.DataEntity);

            Assert.True(dialog.CorpIdisEnable);
            Assert.Null(dialog.CorpId);
            Assert.Equal("1", dialog.CorpType.Value);
            Assert.Equal(1m, dialog.DataEntity.corp_type);
        }

        [Fact]
        public void RenderData_UpdateMode_ShowsFreshRecord()
        {
            PubCorpInfoService service = new PubCorpInfoService();
            // Record 301 is stored first and then read back through Get, so RenderData shows what
            // the store returned. Numbers are expected as plain text, so corp_nodeid 5 shows as
            // "5".
            service.Add(new PubCorpInfoData { corp_id = 301, corp_name = "编辑公司", corp_type = 2, corp_nodeid = 5, isvalid = 1 });
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Update);
            dialog.DataEntity = service.Get(301);
            dialog.RenderData(dialog.DataEntity);

            Assert.False(dialog.CorpIdisEnable);
            Assert.Equal("301", dialog.CorpId);
            Assert.Equal("5", dialog.CorpNodeid);
            Assert.Equal("2", dialog.CorpType.Value);
            Assert.Equal("1", dialog.Isvalid.Value);
        }

        [Fact]
        public void CorpId_DigitsWithPlus_AtMostSix_InAddModeOnly()
        {
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Add);
            // In Add mode the id accepts at most six digits, with an optional leading plus. "+42"
            // gives 42; "1234567" and "-4" throw and leave 123456 in place; an empty string writes
            // 0.
            dialog.CorpId = "+42";
            Assert.Equal(42, dialog.DataEntity.corp_id);
            dialog.CorpId = "123456";
            Assert.Throws<ValidationException>(() => dialog.CorpId = "1234567");
            Assert.Throws<ValidationException>(() => dialog.CorpId = "-4");
            Assert.Equal(123456, dialog.DataEntity.corp_id);
            dialog.CorpId = "";
            Assert.Equal(0, dialog.DataEntity.corp_id);

            // Update mode applies none of these checks, so seven digits are stored as given.
            PubCorpInfoDialogLogic update = Dialog(OperationMode.Update);
            update.CorpId = "1234567";
            Assert.Equal(1234567, update.DataEntity.corp_id);
        }

        [Fact]
        public void Names_ByteLengthLimits()
        {
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Add);
            // The test name calls these byte-length limits. The expected cut-offs are 32 copies of
            // '公' for the name and 20 ASCII letters for the short name.
            dialog.CorpName = new string('公', 32);
            Assert.Throws<ValidationException>(() => dialog.CorpName = new string('公', 33));
            Assert.Equal(new string('公', 32), dialog.DataEntity.corp_name);

            dialog.CorpNameAb = new string('a', 20);
            Assert.Throws<ValidationException>(() => dialog.CorpNameAb = new string('a', 21));
            Assert.Equal(20, dialog.DataEntity.corp_name_ab.Length);
        }

        [Fact]
        public void NodeId_DigitsUpTo32767()
        {
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Add);
            // The node id takes whole numbers up to 32767. "32768" and "1.5" throw and keep 32767,
            // and null writes 0m, since corp_nodeid is decimal.
            dialog.CorpNodeid = "32767";
            Assert.Throws<ValidationException>(() => dialog.CorpNodeid = "32768");
            Assert.Throws<ValidationException>(() => dialog.CorpNodeid = "1.5");
            Assert.Equal(32767m, dialog.DataEntity.corp_nodeid);
            dialog.CorpNodeid = null;
            Assert.Equal(0m, dialog.DataEntity.corp_nodeid);
        }

        [Fact]
        public void SelectItems_WriteTheirCodes()
        {
            PubCorpInfoDialogLogic dialog = Dialog(OperationMode.Add);
            dialog.RenderData(dialog.DataEntity);
            // Items are picked by position after RenderData has filled the lists. The third type
            // item is expected to write 3m and the second validity item 1, and a null type
            // selection writes 0m.
            dialog.CorpType = dialog.CorpTypeList[2];
            dialog.Isvalid = dialog.IsvalidList[1];
            Assert.Equal(3m, dialog.DataEntity.corp_type);
            Assert.Equal(1, dialog.DataEntity.isvalid);

            dialog.CorpType = null;
            Assert.Equal(0m, dialog.DataEntity.corp_type);
        }
    }
}

/*
 * Three two-state enums; each value carries a Description shown to users and a DefaultValue string
 * holding the same digit, for use in status filters and grid column converters.
 */
namespace Lorrolor.PubData.PubCorpInfo
{
    using System.ComponentModel;

    public enum EnumIsValid
    {
        [Description("0_停用")]
        [DefaultValue("0")]
        ty = 0,

        [Description("1_启用")]
        [DefaultValue("1")]
        qy = 1

    }
    public enum EnumIsBindMac
    {
        [Description("不绑定")]
        [DefaultValue("0")]
        bbd = 0,

        [Description("绑定")]
        [DefaultValue("1")]
        bd = 1
    }

    public enum EnumIsBindIp
    {
        [Description("不绑定")]
        [DefaultValue("0")]
        bbd = 0,

        [Description("绑定")]
        [DefaultValue("1")]
        bd = 1
    }

}

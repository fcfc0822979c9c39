/*
 * Holds one corporation row for the list grid and the detail dialog. Each property's Properties
 * attribute gives its column caption, width, order and centred alignment, and the status columns
 * name an enum converter that shows the stored integers as text. The service returns both lists
 * and single instances of this type. The view and edit commands compare six of its fields between
 * the grid row and a freshly fetched copy.
 */
namespace Lorrolor.PubData.PubCorpInfo
{
    using TORREBEX.WPF.Core;
    using Lorrolor.Common.Core;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The view and edit commands deep-clone a fetched instance, so the dialog holds an untouched
    /// copy beside the one it renders.
    /// </summary>
    [Serializable]
    public class PubCorpInfoData
    {

        /// <summary>
        /// 公司编号
        /// </summary>
        [Properties(Caption = "公司编号", Width = 120, Visible = true, SortId = 1, Alignment = CellAlignment.Center)]
        public int corp_id { get; set; }

                /// <summary>
        /// 公司名称
        /// </summary>
        [Properties(Caption = "公司名称", Width = 120, Visible = true, SortId = 2, Alignment = CellAlignment.Center)]
        public string corp_name { get; set; }

                /// <summary>
        /// 公司简称
        /// </summary>
        [Properties(Caption = "公司简称", Width = 120, Visible = true, SortId = 3, Alignment = CellAlignment.Center)]
        public string corp_name_ab { get; set; }

                /// <summary>
        /// 管理人类型
        /// </summary>
        [Properties(Caption = "管理人类型", Width = 120, Visible = true, SortId = 4, Alignment = CellAlignment.Center, DictNo="DA0036")]
        public decimal corp_type { get; set; }

                /// <summary>
        /// 节点编号
        /// </summary>
        [Properties(Caption = "节点编号", Width = 120, Visible = true, SortId = 5, Alignment = CellAlignment.Center)]
        public decimal corp_nodeid { get; set; }

                /// <summary>
        /// 有效状态
        /// </summary>
        [Properties(Caption = "有效状态", Width = 120, Visible = true, SortId = 6, ConverterType = typeof(EnumConverter<EnumIsValid>), Alignment = CellAlignment.Center)]
        public int isvalid { get; set; }

        /// <summary>
        /// mac地址
        /// </summary>
        [Properties(Caption = "mac地址", Width = 120, Visible = true, SortId = 7, ConverterType = typeof(EnumConverter<EnumIsBindMac>), Alignment = CellAlignment.Center)]
        public int is_bind_mac { get; set; }

        /// <summary>
        /// Uses the bind-MAC converter, whose descriptions match the bind-IP enum's.
        /// </summary>
        [Properties(Caption = "ip地址", Width = 120, Visible = true, SortId = 8, ConverterType = typeof(EnumConverter<EnumIsBindMac>), Alignment = CellAlignment.Center)]
        public int is_bind_ip { get; set; }

    }
}

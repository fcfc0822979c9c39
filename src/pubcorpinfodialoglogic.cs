/*
 * Backs the company info dialog. RenderData copies a PubCorpInfoData record into bindable
 * properties, and each property setter checks its input and writes the converted value into
 * DataEntity, so DataEntity follows the form as it is edited. The operation mode decides the
 * rules: in Add mode the id is checked, and ConfirmCommand refuses an id for which the service
 * lookup returns a record. ConfirmCommand then calls the service's Add or Update with DataEntity,
 * stores the outcome in Result and closes the dialog passed as the command parameter.
 * CancelCommand closes it without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrolor.Common.Core;
using System.Windows.Input;
using TORREBEX.WPF.Core;
using System.Text.RegularExpressions;

namespace Lorrolor.PubData.PubCorpInfo
{ 
    public class PubCorpInfoDialogLogic: BizLogicForDialog
    {
        /// <summary>
        /// Created in the constructor; ConfirmCommand uses it for the id lookup and for saving.
        /// </summary>
        public PubCorpInfoService service;
        
        /// <summary>
        /// RenderData sets this to true in Add mode and false otherwise; nothing else here changes
        /// it.
        /// </summary>
        public bool CorpIdisEnable
        {
            get { return GetValue(() => this.CorpIdisEnable); }
            set { SetValue(() => this.CorpIdisEnable, value); }
        }

        public PubCorpInfoDialogLogic()
        {
		    service = new PubCorpInfoService();
		    // DataEntity must exist before any property setter runs, because the setters below
		    // write through to it; SourceEntity gets the same default.
		    if(DataEntity == null){
		        DataEntity = new PubCorpInfoData();
		    }
		    if(SourceEntity == null){
		        SourceEntity = new PubCorpInfoData();
		    }
        }
        
        /// <summary>
        /// Each assignment goes through its property setter, so the record is checked and written
        /// back into DataEntity; OperationMode must be set before the call because it steers the id
        /// fields.
        /// </summary>
        public void RenderData(PubCorpInfoData data)
        {
            try
            {
                // Linkage is stopped while the fields are filled and restarted in the finally
                // block, so it resumes even when a setter throws a ValidationException.
                this.StopDataLinkage();
                if (OperationMode.Add.Equals(this.OperationMode))
                { 
                    CorpIdisEnable=true;
                }
                else
                {
                    CorpIdisEnable = false;
                }
                // In Add mode the id is cleared only when the record has none (corp_id 0), and a
                // nonzero id leaves CorpId as it was; in other modes the id is shown as text, e.g.
                // 42 becomes "42", and the setter's Add-only checks are skipped.
                if (OperationMode.Add.Equals(this.OperationMode))
                {
                    if (data.corp_id == 0)
                    {
                        this.CorpId = null;
                    }
                }
                else
                {
                    this.CorpId = Convert.ToString(data.corp_id);
                }
                this.CorpName = data.corp_name;
                this.CorpNameAb = data.corp_name_ab;
                // The type options are reloaded on every call before the selection, because the
                // selection is looked up in this list.
                this.CorpTypeList = FaDictionary.GetDictList("DA0036");
                // A record with type 0 gets the first option; if the list is empty that is null,
                // which the CorpType setter stores as 0.
                if(data.corp_type == 0){
                    this.CorpType = this.CorpTypeList.FirstOrDefault();
                }else{
                    this.CorpType = SelectItemHelper.Get(this.CorpTypeList, data.corp_type);
                }
                // Same rule as the id: in Add mode only a zero corp_id clears the node id.
                if (OperationMode.Add.Equals(this.OperationMode))
                {
                    if (data.corp_id == 0)
                    {
                        this.CorpNodeid = null;
                    }
                }
                else
                {
                    this.CorpNodeid = Convert.ToString(data.corp_nodeid);
                }
                // Each list is built before its selection, because SelectItemHelper.Get looks the
                // record's value up in that list.
                this.IsvalidList = EnumHelper.ToSelectItem<EnumIsValid>();
                this.Isvalid=SelectItemHelper.Get(this.IsvalidList, data.isvalid);
                this.IsBindMacList = EnumHelper.ToSelectItem<EnumIsBindMac>();
                this.IsBindMac = SelectItemHelper.Get(this.IsBindMacList, data.is_bind_mac);
                this.IsBindIpList = EnumHelper.ToSelectItem<EnumIsBindIp>();
                this.IsBindIp = SelectItemHelper.Get(this.IsBindIpList, data.is_bind_ip);
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                this.StartDataLinkage();
            }
        }
        public PubCorpInfoData DataEntity { get; set; }
        public PubCorpInfoData GetEntity { get; set; }
        public PubCorpInfoData SourceEntity { get; set; }
        public String CorpId
        {
            get { return GetValue(() => this.CorpId); }
            set {
                 // Checks run only for a non-empty value in Add mode: an optional leading plus
                 // followed by digits, and at most 6 characters counting the plus, so "+12345"
                 // passes and "1234567" fails.
                 if(!String.IsNullOrEmpty(value) && OperationMode.Add.Equals(this.OperationMode)){
                    if(!Regex.IsMatch(value, "^[+]?[0-9]\\d*$"))
                    {
                        throw new ValidationException("无效数值");
                    }
                    if(value.Length > 6)
                    {
                        throw new ValidationException("最多6个字符");
                    }
                }
                SetValue(() => this.CorpId, value);
                // The value is stored as an int, so "+007" becomes 7; null or empty stores 0.
                DataEntity.corp_id = !String.IsNullOrEmpty(value) ? Convert.ToInt32(value) :0; }
        }
        public String CorpName
        {
            get { return GetValue(() => this.CorpName); }
            set {
                 // getByteLen counts a multi-byte character as 2, so the limit of 64 is in those
                 // units: 32 such characters already fill it.
                 if(!String.IsNullOrEmpty(value) && getByteLen(value) > 64)
                {
                    throw new ValidationException("最多64个字符");
                }
                SetValue(() => this.CorpName, value);
                DataEntity.corp_name = value; }
        }
        public String CorpNameAb
        {
            get { return GetValue(() => this.CorpNameAb); }
            set {
                 // Uses the same measure as CorpName with a limit of 20, e.g. 10 multi-byte
                 // characters or 20 single-byte ones.
                 if(!String.IsNullOrEmpty(value) && getByteLen(value) > 20)
                {
                    throw new ValidationException("最多20个字符");
                }
                SetValue(() => this.CorpNameAb, value);
                DataEntity.corp_name_ab = value; }
        }
        public String CorpNodeid
        {
            get { return GetValue(() => this.CorpNodeid); }
            set {
                 // Unlike CorpId, this check runs in every mode: an optional plus and digits, with
                 // a value of at most 32767, so "32767" passes and "32768" fails; empty stores 0.
                 if(!String.IsNullOrEmpty(value)){
                    if(!Regex.IsMatch(value, "^[+]?[0-9]\\d*$"))
                    {
                        throw new ValidationException("无效数值");
                    }
                    if(Convert.ToInt32(value) > 32767)
                    {
                        throw new ValidationException("最大数值是32767");
                    }
                }
                SetValue(() => this.CorpNodeid, value);
                DataEntity.corp_nodeid = !String.IsNullOrEmpty(value) ? Convert.ToInt32(value) : 0;}
        }
        public SelectItem CorpType
        {
            get { return GetValue(() => this.CorpType); }
            set { SetValue(() => this.CorpType, value);
                // A null selection stores 0; otherwise the item's Value is converted to the
                // decimal corp_type.
                DataEntity.corp_type = value != null ? Convert.ToDecimal(value.Value) : 0; }
        }
        public List<SelectItem> CorpTypeList
        {
            get { return GetValue(() => this.CorpTypeList); }
            set { SetValue(() => this.CorpTypeList, value); }
        }
        public SelectItem Isvalid
        {
            get { return GetValue(() => this.Isvalid); }
            set { SetValue(() => this.Isvalid, value);
                // A null selection stores 0; IsBindMac and IsBindIp below follow the same pattern.
                DataEntity.isvalid = value != null ? Convert.ToInt32(value.Value) :0; }
        }
        public List<SelectItem> IsvalidList
        {
            get { return GetValue(() => this.IsvalidList); }
            set { SetValue(() => this.IsvalidList, value); }
        }
        public SelectItem IsBindMac
        {
            get { return GetValue(() => this.IsBindMac); }
            set { SetValue(() => this.IsBindMac, value);
                DataEntity.is_bind_mac = value != null ? Convert.ToInt32(value.Value) :0; }
        }
        public List<SelectItem> IsBindMacList
        {
            get { return GetValue(() => this.IsBindMacList); }
            set { SetValue(() => this.IsBindMacList, value); }
        }
        public SelectItem IsBindIp
        {
            get { return GetValue(() => this.IsBindIp); }
            set { SetValue(() => this.IsBindIp, value);
                DataEntity.is_bind_ip = value != null ? Convert.ToInt32(value.Value) :0; }
        }
        public List<SelectItem> IsBindIpList
        {
            get { return GetValue(() => this.IsBindIpList); }
            set { SetValue(() => this.IsBindIpList, value); }
        }

        /// <summary>
        /// A new RelayCommand is built on each get; its parameter is the dialog to close.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommand<PubCorpInfoDialog>((sender) =>
                {
                    // When StartValidation returns true, nothing is saved and the dialog stays
                    // open.
                    if (this.StartValidation())
                    {
                        return;
                    }
                    if (OperationMode.Add.Equals(this.OperationMode))
                    {
                        // Before an insert the entered id is looked up; if the lookup returns a
                        // nonzero corp_id, a message box is shown and nothing is saved.
                        this.GetEntity = service.Get(DataEntity.corp_id);
                        if (GetEntity.corp_id != 0)
                        {
                            base.ShowMessageBox("插入公司信息表时出错");
                            return;
                        }
                    }
                    ExecuteResult result = null;
					// Only Add and Update call the service.
					switch (this.OperationMode)
					{
						case OperationMode.Add:
							result = service.Add(DataEntity);
							break;
						case OperationMode.Update:
							result = service.Update(DataEntity);
							break;
					 }
                     // Result is set before closing so the caller can read it once the dialog
                     // closes; in a mode other than Add or Update it stays null.
                     this.Result = result;
                     // Without a dialog parameter the save still happens, but nothing is closed.
                     if(sender != null)
                     {
                        sender.Close();
                     }
                });
            }
           
        }
        /// <summary>
        /// Closes the passed dialog without touching Result or DataEntity.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<PubCorpInfoDialog>((sender) =>
                {
                     if(sender != null)
                     {
                        sender.Close();
                     }
                });
            }
           
        }
        /// <summary>
        /// Each character whose Encoding.Default form takes more than one byte counts 2 and every
        /// other character counts 1, so "ab" gives 2 and one multi-byte character plus "a" gives 3;
        /// null or empty gives 0.
        /// </summary>
        private int getByteLen(String str)
        {
            int len=0;
            if(String.IsNullOrEmpty(str))
            {
                return len;
            }
            for (int i = 0; i < str.Length; i++)
            {
                byte[] ascii = Encoding.Default.GetBytes(str.Substring(i, 1));
                if (ascii.Length > 1)
                    len += 2;
                else
                    len += 1;
            }
            return len;
        }
    }
}

/*
 * Carries the user record decoded from the nested JSON in the pipe's login reply;
 * UserManagerQTWrapper stores it and exposes it only while logged in. The fields are public and
 * are filled by name during JSON deserialization, so renaming one stops it from being populated
 * unless the JSON changes too. The constructor supplies defaults for any field the JSON omits.
 */
namespace WordVstoTest.Entity
{
    public class EmloginInfo
    {
        /// <summary>
        /// Sent as UID in the permission query and kept as UserManager.UserID.
        /// </summary>
        public string uniqueid;

        public string uniqueid_n;

        /// <summary>
        /// Sent as CToken in the permission query, with utoken sent as UToken.
        /// </summary>
        public string ctoken;

        public string utoken;

        public string sso;

        public string pi;

        public string sessionid;

        public string nickname;

        /// <summary>
        /// Kept as UserManager.UserName after login.
        /// </summary>
        public string username;

        public string realname;

        public string userfrom;

        public string mobile;

        public string umobphoneregion;

        public string umobphoneacted;

        public string email;

        public string enddate;

        public string menurole;

        public string menuversion;

        public string activityrole;

        public string adrole;

        public string tipstatus;

        public string permissionrole;

        public string webtoken;

        public string auditstatus;

        public string createdate;

        public bool iscluser;//是否是内网用户（true 为证券用户）

        public string commanyid;//证券公司ID

        public string customerid;//客户ID

        public string stockinnercode;//A股客户账号

        public string stockcode;//A股账号

        public string bindflag;//证券渠道标记

        public string logintype;//登录类型（C卡 S扫码 ,S1个人扫码,S2企业扫码）

        public string nowdate;

        public bool isschoolip;//校园IP

        public bool isschooluser;//校园用户

        public bool isnorealname;//未实名

        public bool isfirstlogin;//是否首次登录

        public bool isdynamicaccount;//是否动态账号

        public bool isoverseasuser;//是否境外用户

        public bool isipwhitelistuser;//是否IP白名单用户

        public bool isnewuser;//是否新用户（历史是否全部是境外IP登录）

        public string productid;//产品ID

        public string randomnum;//随机数

        public string expiredproductid;//已过期产品ID

        public string Tags;//国籍（国内国外）

        public string token;


        public CustomerManagerInfo custminfo;//客户经理信息

        public int CompleteStatus;

        /// <summary>
        /// 开户类型：个人/机构
        /// </summary>
        public string CustomerType;

        /// <summary>
        /// 科创板屏蔽云平台的权限标识 --0 无权限 --1有权限
        /// </summary>
        public int GiverightFlag;

        /// <summary>
        /// 上下游类型 M中间商 G集团
        /// </summary>
        public string OrgKey = "";

        /// <summary>
        /// 角色类型
        /// <para>0 其它 | 1 客户经理 | 2 中间商</para>
        /// </summary>
        public string RoleType = "0";

        /// <summary>
        /// Deserialization runs this first, so these values stay for any flag the JSON leaves out.
        /// isoverseasuser starts as true, while every other bool field starts as false.
        /// </summary>
        public EmloginInfo()
        {
            isschoolip = false;
            isschooluser = false;
            isnorealname = false;
            isfirstlogin = false;
            isdynamicaccount = false;
            isoverseasuser = true;
            isipwhitelistuser = false;
            isnewuser = false;
            iscluser = false;
            this.CompleteStatus = 0;
            this.GiverightFlag = 0;
        }
    }
}

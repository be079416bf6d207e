/*
 * Assigns integer IDs to the root categories of the indicator tree: stock markets, quotes,
 * futures, indices, options, bonds, fund families, boards, brokers, financial compression, plan
 * templates, issuers, fund managers and others. It also exposes two lazily built lists of the
 * roots that must be filtered out when indicators are collected, one as integers and one as
 * strings. Each list is filled from the static fields the first time its getter runs. All callers
 * then share that single list instance. CustomerIndicator_Id (1), Template_Id (4) and
 * SystemTemplate_Id (5) appear in neither list, so those roots pass the filter.
 */
using System.Collections.Generic;

namespace CalveTor.Global
{
    /// <summary>
    /// 通过ID来进行精确搜索
    /// </summary>
    public class CollectIndicatorConst
    {
        /// <summary>
        /// A股ID
        /// </summary>
        public static int GuPiao_HuShen_Id = 2;
        /// <summary>
        /// 港股美股ID
        /// </summary>
        public static int GuPiao_GangGuMeiGu_Id = 3;
        /// <summary>
        /// 行情报价ID
        /// </summary>
        public static int GuPiao_Quote_Id = 6;
        /// <summary>
        /// 轮候报价
        /// </summary>
        public static int GuPiao_LunGu_Id = 7;
        /// <summary>
        /// 新三板ID
        /// </summary>
        public static int XinSanBan_Id = 10;
        /// <summary>
        /// 期货
        /// </summary>
        public static int QiHuo_Id = 11;
        /// <summary>
        /// 指数
        /// </summary>
        public static int ZhiShu_Id = 12;
        /// <summary>
        /// 期权ID
        /// </summary>
        public static int QiQuan_Id = 13;
        /// <summary>
        /// 债券ID
        /// </summary>
        public static int ZhaiQuan_All_Id = 14;
        /// <summary>
        /// 可转债ID
        /// </summary>
        public static int ZhaiQuan_KeZhuanZhai_Id = 15;
        /// <summary>
        /// 基金类型
        /// </summary>
        public static int JiJin_Id = 16;
        /// <summary>
        /// 开放式券商基金ID
        /// </summary>
        public static int JiJin_QuanShang_Id = 17;
        /// <summary>
        /// 阳光私募ID
        /// </summary>
        public static int JiJin_YangGuang_Id = 18;
        /// <summary>
        /// 开放式保险基金ID
        /// </summary>
        public static int JiJin_BaoXian_Id = 19;
        /// <summary>
        /// 开放式银行基金ID
        /// </summary>
        public static int JiJin_YinHang_Id = 20;
        /// <summary>
        /// 开放式信托基金ID
        /// </summary>
        public static int JiJin_XinTuo_Id = 21;
        /// <summary>
        /// 公募券商基金
        /// </summary>
        public static int QuanShang_Id = 22;
        /// <summary>
        /// 阳光私募基金
        /// </summary>
        public static int YangGuang_Id = 23;
        /// <summary>
        /// 保险私募基金ID
        /// </summary>
        public static int BaoQian_Id = 24;
        /// <summary>
        /// 银行公募基金ID
        /// </summary>
        public static int YinHang_Id = 25;
        /// <summary>
        /// 信托私募基金ID
        /// </summary>
        public static int XinTuo_Id = 26;
        /// <summary>
        /// 板块组合浏览ID
        /// </summary>
        public static int Combina_Id = 27;
        /// <summary>
        /// 板块浏览ID
        /// </summary>
        public static int BlockBrowser_Id = 28;
        /// <summary>
        /// 券商中国
        /// </summary>
        public static int Broker_Id = 29;
        /// <summary>
        /// 财压缩
        /// </summary>
        public static int Financial_Id = 30;
        /// <summary>
        /// 财压缩
        /// </summary>
        public static int Financial_Id1 = 31;
        /// <summary>
        /// 券商中国分配到券商财务
        /// </summary>
        public static int Broker_Financial_id = 32;
        /// <summary>
        /// 自定义指标
        /// </summary>
        public static int CustomerIndicator_Id = 1;
        /// <summary>
        /// 我的模板
        /// </summary>
        public static int Template_Id = 4;
        /// <summary>
        /// 我的模板ID字符串形式
        /// </summary>
        public static string Template_Id_Str = "4";
        /// <summary>
        /// 系统模板
        /// </summary>
        public static int SystemTemplate_Id = 5;
        /// <summary>
        /// 方案模板
        /// </summary>
        public static int PlanTemplate_id = 33;
        /// <summary>
        /// 方案模板
        /// </summary>
        public static string PlanTemplate_id_str = "33";

        /// <summary>
        /// 发行人
        /// </summary>
        public static int Issuer_Id = 34;

        /// <summary>
        /// 基金经理
        /// </summary>
        public static int FundManager_Id = 35;

        /// <summary>
        /// 地方债
        /// </summary>
        public static int LocalDebt_Id = 36;

        /// <summary>
        /// 资产支持专项计划
        /// </summary>
        public static int Reits_Id = 37;

        /// <summary>
        /// 养老金产品
        /// </summary>
        public static int Pensions_Id = 38;

        /// <summary>
        /// 基金——养老金
        /// </summary>
        public static int JiJin_Pensions_Id = 39;

        /// <summary>
        /// 基金——香港基金
        /// </summary>
        public static int JiJin_XiangGang_Id = 40;

        /// <summary>
        /// 基金——REITs
        /// </summary>
        public static int JiJin_REIT_Id = 41;

        /// <summary>
        /// Backing store for CollectRootidList. It stays null until the getter first runs, and from
        /// then on it holds the one list every caller receives.
        /// </summary>
        private static List<int> rootIdList;
        /// <summary>
        /// 收藏指标需要过滤的根节点 对应giCode
        /// </summary>
        public static List<int> CollectRootidList
        {
            // Builds the integer root list on the first read and returns the same cached instance
            // on every later read. Because the fields are public static and not readonly, the list
            // captures their values at first access. Reassigning a field afterwards, for example
            // setting QiHuo_Id to 99, leaves the cached 11 in place.
            get
            {
                // Only a null reference triggers a rebuild here. A caller that clears the shared
                // list leaves it empty for everyone, because an empty list is not rebuilt.
                if (rootIdList == null)
                {
                    // Holds 36 IDs and includes PlanTemplate_id (33). Its order follows the field
                    // groups rather than numeric order, so a consumer that needs sorted IDs must
                    // sort a copy. Checks such as Contains(33) return true on this list.
                    rootIdList = new List<int>() { GuPiao_HuShen_Id, 
                                                    GuPiao_GangGuMeiGu_Id, 
                                                    GuPiao_Quote_Id,
                                                    GuPiao_LunGu_Id, 
                                                    XinSanBan_Id, 
                                                    QiHuo_Id, 
                                                    ZhiShu_Id, 
                                                    QiQuan_Id, 
                                                    ZhaiQuan_All_Id, 
                                                    ZhaiQuan_KeZhuanZhai_Id, 
                                                    JiJin_Id, 
                                                    JiJin_QuanShang_Id, 
                                                    JiJin_YangGuang_Id, 
                                                    JiJin_BaoXian_Id, 
                                                    JiJin_YinHang_Id, 
                                                    JiJin_XinTuo_Id, 
                                                    JiJin_Pensions_Id,
                                                    QuanShang_Id, 
                                                    YangGuang_Id, 
                                                    BaoQian_Id, 
                                                    YinHang_Id, 
                                                    XinTuo_Id, 
                                                    Combina_Id, 
                                                    BlockBrowser_Id, 
                                                    Broker_Id, 
                                                     Financial_Id,
                                                    Financial_Id1,
                                                    Broker_Financial_id,
                                                    PlanTemplate_id,
                                                    Issuer_Id,
                                                    FundManager_Id,
                                                    LocalDebt_Id,
                                                    Reits_Id,
                                                    Pensions_Id,
                                                    JiJin_XiangGang_Id,
                                                    JiJin_REIT_Id
                                                  };
                }
                // Returns the live cached list, not a copy. Any Add or Remove by a caller changes
                // what every later caller sees.
                return rootIdList;
            }
        }

        /// <summary>
        /// Backing store for CollectRootIdStringList. It is kept separately from rootIdList, so the
        /// two lists are built and cached independently.
        /// </summary>
        private static List<string> rootIdStringList;
        /// <summary>
        /// 收藏指标需要过滤的根节点字符串集合
        /// </summary>
        public static List<string> CollectRootIdStringList
        {
            // Produces the string form of the filter roots for comparisons against textual IDs.
            // The same lazy pattern applies: the getter converts each static field with
            // int.ToString at first access and then keeps the result.
            get
            {
                // Unlike the integer getter, this one also rebuilds when the cached list is empty.
                // If a caller calls Clear(), the next read repopulates it from the current field
                // values. If a field was reassigned in the meantime, the rebuilt list reflects the
                // new value, while the integer list does not.
                if ((rootIdStringList == null) || (rootIdStringList.Count == 0))
                {
                    // Holds 35 strings and omits PlanTemplate_id. As a result, Contains("33") is
                    // false here while Contains(33) is true on the integer list. A plan-template
                    // root is therefore filtered when matched by integer but not when matched by
                    // string. Template_Id_Str and PlanTemplate_id_str are separate literals, so
                    // editing Template_Id or PlanTemplate_id does not update them.
                    rootIdStringList = new List<string>() { GuPiao_HuShen_Id.ToString(), 
                                                            GuPiao_GangGuMeiGu_Id.ToString(), 
                                                            GuPiao_Quote_Id.ToString(),
                                                            GuPiao_LunGu_Id.ToString(),
                                                            XinSanBan_Id.ToString(), 
                                                            QiHuo_Id.ToString(), 
                                                            ZhiShu_Id.ToString(), 
                                                            QiQuan_Id.ToString(), 
                                                            ZhaiQuan_All_Id.ToString(), 
                                                            ZhaiQuan_KeZhuanZhai_Id.ToString(), 
                                                            JiJin_Id.ToString(),
                                                            JiJin_QuanShang_Id.ToString(), 
                                                            JiJin_YangGuang_Id.ToString(), 
                                                            JiJin_BaoXian_Id.ToString(), 
                                                            JiJin_YinHang_Id.ToString(), 
                                                            JiJin_XinTuo_Id.ToString(), 
                                                            JiJin_Pensions_Id.ToString(),
                                                            QuanShang_Id.ToString(), 
                                                            YangGuang_Id.ToString(), 
                                                            BaoQian_Id.ToString(), 
                                                            YinHang_Id.ToString(),
                                                            XinTuo_Id.ToString(), 
                                                            Combina_Id.ToString(), 
                                                            BlockBrowser_Id.ToString(), 
                                                            Broker_Id.ToString(), 
                                                            Financial_Id.ToString(), 
                                                            Financial_Id1.ToString(),
                                                            Broker_Financial_id.ToString(),
                                                            Issuer_Id.ToString(),
                                                            FundManager_Id.ToString(),
                                                            LocalDebt_Id.ToString(),
                                                            Reits_Id.ToString(),
                                                            Pensions_Id.ToString(),
                                                            JiJin_XiangGang_Id.ToString(),
                                                            JiJin_REIT_Id.ToString()
                                                         };
                }
                // Returns the shared cached instance. Mutations by one caller are visible to all
                // others until the list is emptied, which triggers the rebuild described above.
                return rootIdStringList;
            }
        }

    }
}

/*
 * Permission record for one security code with type, flag and validity dates; IsHasAuth is true
 * only when Auth equals 1 and does not look at the dates.
 */
using System;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class CodePermisson
    {
        public int AuthorityType { set; get; }
        public string Secucode { set; get; }
        public int Auth { set; get; }
        public DateTime StartDate { set; get; }
        public DateTime EndDate { set; get; }

        public bool IsHasAuth
        {
            get
            {
                return Auth == 1;
            }
            
        
        }
    }
}

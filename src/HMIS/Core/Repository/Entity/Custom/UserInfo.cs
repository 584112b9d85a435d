/*
 * Holds one user's identifiers, names, language flag, role IDs and a short user-agent code as
 * settable properties, exposed through both IUserInfo and ILoggingInfo.
 */
using HMIS.Core.Log;
using System.Collections.Generic;

namespace HMIS.Core.Repository.Entity.Custom
{
    public sealed class UserInfo:IUserInfo,ILoggingInfo
    {
        public long UserId { get; set; }
        public long EmpId { get; set; }
        public long OrgId { get; set; }
        public long PhysicanId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string EmployeeEnName { get; set; }
        public bool IsArabicLanguage { get; set; }
        /// <summary>
        /// Starts null because nothing here creates the list.
        /// </summary>
        public List<long> RoleIDs { get; set; }
        public short UserAgent { get; set; }
        public ILoggingPropagationInfo LoggingInfo { get; set; }
    }
    
}

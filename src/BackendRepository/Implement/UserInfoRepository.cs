/*
 * Looks up one active user by account: a row that is not deleted, has status 0 and has the given
 * account. One lookup is asynchronous and returns the userinfo columns. The other is synchronous
 * and also returns the layer of the user's role.
 */
using Dapper;
using Repository.BackendRepository.Interface;
using Repository.Helper;
using Repository.Models;
using System;
using System.Data;
using System.Threading.Tasks;

namespace Repository.BackendRepository.Implement
{
    public class UserInfoRepository : BackendRepository, IUserInfoRepository
    {
        public UserInfoRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
        }

        public async Task<T> GetOneByAccountAsync<T>(string account)
        {
            using IDbConnection conn = base.GetDbConnection();
            try
            {
                string sqlString= "SELECT * FROM userinfo WHERE deleted = 0 AND status = @Status AND account = @Account";
                // Dapper opens the closed connection for this query and closes it again. With no
                // matching row the result is default(T), such as null for a class.
                T data = await conn.QueryFirstOrDefaultAsync<T>(sqlString, new { Status = 0 ,Account = account }, null);
                return data;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public T GetMyUserInfoByAccount<T>(string account)
        {
            using IDbConnection conn = base.GetDbConnection();
                conn.Open();
            try
            {
                // The left join keeps users with no matching role, whose layer then comes back
                // null.
                string sqlString = "SELECT a.*,b.layer FROM userinfo a \r\n                                left join role b on a.role_guid = b.role_guid\r\n                                 WHERE a.deleted = 0 AND a.status = @Status AND account = @Account ";
                T data = conn.QueryFirstOrDefault<T>(sqlString, new { Status = 0, Account = account }, null);
                return data;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                conn.Close();
            }
        }
    }
}

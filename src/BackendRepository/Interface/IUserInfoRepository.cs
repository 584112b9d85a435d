/*
 * Declares the asynchronous and synchronous user lookups by account, each generic in its result
 * type.
 */
using System.Threading.Tasks;

namespace Repository.BackendRepository.Interface
{
    public interface IUserInfoRepository : IBackendRepository
    {
        Task<T> GetOneByAccountAsync<T>(string account);
        T GetMyUserInfoByAccount<T>(string account);
    }
}

/*
 * Inherits BackendRepository's transactional writes unchanged and exposes them through the
 * background service repository interface.
 */
using GenericRepository.Base;
using Repository.Helper;
using Repository.Models;
namespace Repository.BackendRepository.Implement
{
    public class BackgroundServiceRepository : BackendRepository, Interface.IBackgroundServiceRepository
    {
        public BackgroundServiceRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
        }
    }
}

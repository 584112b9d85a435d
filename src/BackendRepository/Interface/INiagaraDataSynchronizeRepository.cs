/*
 * Declares the Niagara staging imports, which take a list and a building, and the parameterless
 * reconciliations of devices, device items, building menus and sub-system floors.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Repository.Models;

namespace Repository.BackendRepository.Interface
{
    public interface INiagaraDataSynchronizeRepository : IBackendRepository
    {
        Task InsertNiagaraTagList(List<Device_value>  ds, string building);

        Task InsertItemFromNiagara(List<ImpNiaItem>  ds, string building);

        Task DeviceComparison();

        Task DeviceItemComparison();

        Task InsertBuildingMenu();

        Task InsertSubSystemFloor();
    }
}

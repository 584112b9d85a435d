using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    /// <summary>
    /// Two-way map for items, property by property by name.
    /// </summary>
    public class ItemMasterMapper : Profile
    {

        public ItemMasterMapper() {
            CreateMap<Domain.ItemMaster, Models.ItemMaster>();

            CreateMap<Models.ItemMaster, Domain.ItemMaster>();

        }

    }
}

using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    /// <summary>
    /// Two-way map for item groups, property by property by name.
    /// </summary>
    public class ItemGroupMapper : Profile
    {

        public ItemGroupMapper() {
            CreateMap<Domain.ItemGroup, Models.ItemGroup>();

            CreateMap<Models.ItemGroup, Domain.ItemGroup>();

        }

    }
}

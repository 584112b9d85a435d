using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    /// <summary>
    /// Two-way map for parties, property by property by name.
    /// </summary>
    public class PartyMasterMapper : Profile
    {

        public PartyMasterMapper() {
            CreateMap<Domain.PartyMaster, Models.PartyMaster>();

            CreateMap<Models.PartyMaster, Domain.PartyMaster>();

        }

    }
}

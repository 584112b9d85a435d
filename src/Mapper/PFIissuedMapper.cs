/*
 * AutoMapper profile that maps PFIissued both ways between the domain and storage models. Mapping
 * from storage fills partyName through the Quotation and its PartyMaster.
 */
using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    public class PFIissuedMapper : Profile
    {

        public PFIissuedMapper() {
            CreateMap<Domain.PFIissued, Models.PFIissued>();

            CreateMap<Models.PFIissued, Domain.PFIissued>()
                .ForMember(dest => dest.partyName, opt => opt.MapFrom(src => src.Quotation.PartyMaster.partyName));

        }



    }
}

/*
 * AutoMapper profile that maps Unit both ways between the domain and storage models by member
 * name.
 */
using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    public class UnitMapper : Profile
    {

        public UnitMapper() {
            CreateMap<Domain.Unit, Models.Unit>();

            CreateMap<Models.Unit, Domain.Unit>();

        }

    }
}

/*
 * AutoMapper profile that maps Terms both ways between the domain and storage models by matching
 * member names.
 */
using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    public class TermsMapper : Profile
    {

        public TermsMapper()
        {
            CreateMap<Domain.Terms, Models.Terms>();

            CreateMap<Models.Terms, Domain.Terms>();

        }

    }
}

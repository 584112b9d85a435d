using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    /// <summary>
    /// Two-way map for payment terms, property by property by name.
    /// </summary>
    public class TermsMapper : Profile
    {

        public TermsMapper()
        {
            CreateMap<Domain.Terms, Repository.Models.Terms>();

            CreateMap<Repository.Models.Terms, Domain.Terms>();

        }

    }
}

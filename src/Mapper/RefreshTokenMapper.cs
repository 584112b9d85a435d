using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    /// <summary>
    /// Map for refresh tokens that AuthRepo.AddToken stores, property by property by name.
    /// </summary>
    public class RefreshTokenMapper : Profile
    {

        public RefreshTokenMapper() {
            CreateMap<Domain.RefreshToken, Models.RefreshToken>();

        }

    }
}

/*
 * AutoMapper profile that maps PaymentReceived both ways between the domain and storage models.
 * Reading from storage takes partyName from the linked Quotation's PartyMaster.
 */
using AutoMapper;
using Domain;
using Repository.Models;

namespace Repository.Mapper
{
    public class PaymentReceivedMapper: Profile
    {

        public PaymentReceivedMapper() {
            CreateMap<Domain.PaymentReceived, Models.PaymentReceived>();

            CreateMap<Models.PaymentReceived, Domain.PaymentReceived>()
                .ForMember(dest => dest.partyName, opt => opt.MapFrom(src => src.Quotation.PartyMaster.partyName));

        }



    }
}

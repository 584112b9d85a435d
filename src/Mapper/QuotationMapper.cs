/*
 * Maps quotations and their ledger rows between the domain and storage models. The list form adds
 * the party name and a summed amount.
 */
using AutoMapper;
using Domain;
using Repository.Models;
using System.Linq;

namespace Repository.Mapper
{
    public class QuotationMapper: Profile
    {

        public QuotationMapper() {
            CreateMap<Domain.Quotation, Models.Quotation>();
            CreateMap<Domain.QuotationLedger, Models.QuotationLedger>();

            // amount adds only the ledger rows whose vNo and finYear match the quotation's. For
            // example, matching rows of 100 and 50 plus a non-matching row of 30 give 150.
            CreateMap<Models.Quotation, Domain.QuotationList>()
                 .ForMember( dest => dest.partyName,  opt => opt.MapFrom(src => src.PartyMaster.partyName))
                 .ForMember( dest => dest.amount, opt => opt.MapFrom(src => src.QuotationLedger.Where(q => q.vNo == src.vNo && q.finYear == src.finYear).Sum(q => q.amount)));

            CreateMap<Models.Quotation, Domain.Quotation>()
                .ForMember( dest => dest.QuotationLedger,  opt => opt.MapFrom(src => src.QuotationLedger));
            CreateMap<Models.QuotationLedger, Domain.QuotationLedger>();

        } 

}
}

/*
 * Maps Terms to the "Terms" table with an identity termsId key starting at 1. The other columns
 * follow EF Core conventions, since none are configured here.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class TermsConfiguration : IEntityTypeConfiguration<Terms>
    {
        public void Configure(EntityTypeBuilder<Terms> builder)
        {
            builder.ToTable("Terms");
            //set primary key
            builder.HasKey(p => p.termsId);
            builder.Property(p => p.termsId).UseIdentityColumn(1, 1);

        }
    }
}

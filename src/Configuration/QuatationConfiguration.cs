/*
 * Maps Quotation to the "Quotation" table with an identity Id key and required, length-capped
 * columns. It also adds a NoAction foreign key from partyId to the party the quotation belongs to.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class QuatationConfiguration : IEntityTypeConfiguration<Quotation>
    {
        public void Configure(EntityTypeBuilder<Quotation> builder)
        {
            builder.ToTable("Quotation");
            //set primary key
            builder.HasKey(p => p.Id);
            builder.Property(p => p.Id).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => new { p.vNo, p.finYear }).IsUnique();
            // specify values for columns
            builder.Property(p => p.finYear).IsRequired().HasMaxLength(5);
            // vNo and finYear together form a unique index. A voucher number may repeat across
            // financial years but only once within the same year.
            builder.Property(p => p.vNo).IsRequired().HasMaxLength(5);
            // status holds a single character.
            builder.Property(p => p.status).IsRequired().HasMaxLength(1);
            builder.Property(p => p.poNo).IsRequired().HasMaxLength(15);
            builder.Property(p => p.poConfirmationType).IsRequired().HasMaxLength(10);

            //set relationship 
            builder.HasOne(a => a.PartyMaster).WithMany(b => b.Quotation).HasForeignKey(f => f.partyId).OnDelete(DeleteBehavior.NoAction);
        }
    }
}

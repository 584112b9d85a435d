/*
 * Maps QuotationLedger to the "QuotationLedger" table with an identity Id key and required finYear
 * and vNo of up to 5 characters. It also adds foreign keys to an item, a quotation and a unit,
 * none of which cascade deletes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class QuatationLedgerConfiguration : IEntityTypeConfiguration<QuotationLedger>
    {
        public void Configure(EntityTypeBuilder<QuotationLedger> builder)
        {
            builder.ToTable("QuotationLedger");
            //set primary key
            builder.HasKey(p => p.Id);
            builder.Property(p => p.Id).UseIdentityColumn(1, 1);
            // specify values for columns
            builder.Property(p => p.finYear).IsRequired().HasMaxLength(5);
            // Each ledger row stores finYear and vNo as well as quotationId. QuotationMapper
            // matches ledger rows on these two values when it totals a quotation's amount.
            builder.Property(p => p.vNo).IsRequired().HasMaxLength(5);

            //set relationship 
            builder.HasOne(a => a.ItemMaster).WithMany(b => b.QuotationLedger).HasForeignKey(f => f.itemId).OnDelete(DeleteBehavior.NoAction);
            builder.HasOne(a => a.Quotation).WithMany(b => b.QuotationLedger).HasForeignKey(f => f.quotationId).OnDelete(DeleteBehavior.NoAction);
            builder.HasOne(a => a.Unit).WithMany(b => b.QuotationLedger).HasForeignKey(f => f.unitId).OnDelete(DeleteBehavior.NoAction);
        }
    }
}

/*
 * Maps PaymentReceived to the "PaymentReceived" table with an identity Id key and required receipt
 * number, vNo and pfiNo columns, capped at 25, 5 and 200 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class PaymentReceivedConfiguration : IEntityTypeConfiguration<PaymentReceived>
    {
        public void Configure(EntityTypeBuilder<PaymentReceived> builder)
        {
            builder.ToTable("PaymentReceived");
            //set primary key
            builder.HasKey(p => p.Id);
            builder.Property(p => p.Id).UseIdentityColumn(1, 1);
            // specify values for columns
            builder.Property(p => p.receiptNo).IsRequired().HasMaxLength(25);
            builder.Property(p => p.vNo).IsRequired().HasMaxLength(5);
            // pfiNo allows 200 characters here, while the PFIissued table allows 15, so this
            // column can hold text longer than one PFIissued number.
            builder.Property(p => p.pfiNo).IsRequired().HasMaxLength(200);
        }
    }
}

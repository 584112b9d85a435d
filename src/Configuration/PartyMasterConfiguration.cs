/*
 * Maps PartyMaster to the "PartyMaster" table with an identity partyId key and a unique index on
 * party name and GSTIN together. It also sets required, length-capped columns for five contact
 * name and number slots, the GSTIN and a party type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class PartyMasterConfiguration : IEntityTypeConfiguration<PartyMaster>
    {
        public void Configure(EntityTypeBuilder<PartyMaster> builder)
        {
            builder.ToTable("PartyMaster");
            //set primary key
            builder.HasKey(p => p.partyId);
            builder.Property(p => p.partyId).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => new { p.partyName, p.gstin }).IsUnique();
            // specify values for columns
            builder.Property(p => p.contactName1).IsRequired().HasMaxLength(50);
            // All five contact name slots are required, so a party with fewer contacts must still
            // give a non-null value for each slot.
            builder.Property(p => p.contactName2).IsRequired().HasMaxLength(50);
            builder.Property(p => p.contactName3).IsRequired().HasMaxLength(50);
            builder.Property(p => p.contactName4).IsRequired().HasMaxLength(50);
            builder.Property(p => p.contactName5).IsRequired().HasMaxLength(50);

            // Contact numbers are also required in all five slots, and each holds at most 12
            // characters.
            builder.Property(p => p.contactNo1).IsRequired().HasMaxLength(12);
            builder.Property(p => p.contactNo2).IsRequired().HasMaxLength(12);
            builder.Property(p => p.contactNo3).IsRequired().HasMaxLength(12);
            builder.Property(p => p.contactNo4).IsRequired().HasMaxLength(12);
            builder.Property(p => p.contactNo5).IsRequired().HasMaxLength(12);

            // The GSTIN is capped at 15 characters. Because it is part of the composite unique
            // index, two parties may share a name only when their GSTINs differ.
            builder.Property(p => p.gstin).IsRequired().HasMaxLength(15);
            // partyType holds a single character.
            builder.Property(p => p.partyType).IsRequired().HasMaxLength(1);

        }
    }
}

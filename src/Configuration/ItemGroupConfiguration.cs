/*
 * Maps the ItemGroup entity to the "ItemGroup" table for EF Core, giving it an identity key that
 * starts at 1 and steps by 1, and a required group name of at most 100 characters that no two rows
 * may share.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class ItemGroupConfiguration : IEntityTypeConfiguration<ItemGroup>
    {
        public void Configure(EntityTypeBuilder<ItemGroup> builder)
        {
            builder.ToTable("ItemGroup");
            //set primary key
            builder.HasKey(p => p.itemGroupId);
            builder.Property(p => p.itemGroupId).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => p.itemGroupName).IsUnique();
            // specify values for columns
            builder.Property(p => p.itemGroupName).IsRequired().HasMaxLength(100);
        }
    }
}

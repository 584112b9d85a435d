/*
 * Maps ItemMaster to the "ItemMaster" table with an identity key, a required unique item name of
 * up to 500 characters, and foreign keys to an item group and a unit.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class ItemMasterConfiguration : IEntityTypeConfiguration<ItemMaster>
    {
        public void Configure(EntityTypeBuilder<ItemMaster> builder)
        {
            builder.ToTable("ItemMaster");
            //set primary key
            builder.HasKey(p => p.itemId);
            builder.Property(p => p.itemId).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => p.itemName).IsUnique();
            // specify values for columns
            builder.Property(p => p.itemName).IsRequired().HasMaxLength(500);

            //set relationship
            builder.HasOne(a => a.itemGroup).WithMany(b => b.ItemMaster).HasForeignKey(f => f.itemGroupId).OnDelete(DeleteBehavior.NoAction);
            // Both links use NoAction, so deleting a group or unit is not cascaded to the items
            // that point at it; the database's foreign key constraint decides the outcome.
            builder.HasOne(a => a.unit).WithMany(b => b.ItemMaster).HasForeignKey(f => f.unitId).OnDelete(DeleteBehavior.NoAction);
        }
    }
}

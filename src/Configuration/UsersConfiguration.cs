/*
 * Maps Users to the "Users" table with an identity userId key, a required unique user name, and
 * required columns for password, user type and mobile number.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class UsersConfiguration : IEntityTypeConfiguration<Users>
    {
        public void Configure(EntityTypeBuilder<Users> builder)
        {
            builder.ToTable("Users");
            //set primary key
            builder.HasKey(p => p.userId);
            builder.Property(p => p.userId).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => p.userName).IsUnique();
            // specify values for columns
            builder.Property(p => p.userName).IsRequired().HasMaxLength(50);
            builder.Property(p => p.userPass).IsRequired().HasMaxLength(50);
            builder.Property(p => p.userType).IsRequired().HasMaxLength(10);
            // mobileNo holds at most 10 characters, so a number with a country code or separators
            // that runs longer does not fit the column.
            builder.Property(p => p.mobileNo).IsRequired().HasMaxLength(10);
        }
    }
}

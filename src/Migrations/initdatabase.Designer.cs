using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Repostory.DbContexts;

#nullable disable

namespace Repository.Migrations {
    [DbContext(typeof(ShopeeContext))]
    [Migration("20231025035908_initdatabase")]
    public partial class initdatabase : Migration {
    }
}

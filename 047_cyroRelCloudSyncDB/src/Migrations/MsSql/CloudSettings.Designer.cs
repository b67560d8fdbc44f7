using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace cyroRel.CloudSync.DB.Migrations.MsSql
{
    [DbContext (typeof (global::cyroRel.CloudSync.DB.MsSqlCloudSyncDbContext))]
    [Migration ("20230306131718_CloudSettings")]
    public class CloudSettings : Migration
    {
        private readonly IDbContextSchema _schema;
        
        public CloudSettings (IDbContextSchema schema)
        {
            _schema = schema ?? throw new ArgumentNullException (nameof (schema));
        }
        
        protected override void Up (MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<byte[]> (
                    name: "SETTINGS",
                    table: "IP_CLOUD_O365",
                    type: "varbinary(max)",
                    maxLength: int.MaxValue,
                    schema: _schema.Schema,
                    nullable: true);
        }
        
        protected override void Down (MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn (
                    name: "SETTINGS",
                    table: "IP_CLOUD_O365",
                    schema: _schema.Schema);
        }
        
        protected override void BuildTargetModel (ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                    .HasDefaultSchema ("nornenia")
                    .HasAnnotation ("ProductVersion", "6.0.1")
                    .HasAnnotation ("Relational:MaxIdentifierLength", 128);
            
            SqlServerModelBuilderExtensions.UseIdentityColumns (modelBuilder);
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloud", b =>
            {
                b.Property<int> ("CloudId")
                        .ValueGeneratedOnAdd ()
                        .HasColumnType ("int")
                        .HasColumnName ("CLOUD_ID");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn (b.Property<int> ("CloudId"));
                
                b.Property<int> ("ArchiveId")
                        .HasColumnType ("int")
                        .HasColumnName ("ARCHIVE_ID");
                
                b.Property<string> ("Name")
                        .IsRequired ()
                        .HasMaxLength (100)
                        .HasColumnType ("nvarchar(100)")
                        .HasColumnName ("NAME");
                
                b.Property<string> ("TenantCloud")
                        .IsRequired ()
                        .HasMaxLength (50)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(50)")
                        .HasColumnName ("TENANT_CLOUD");
                
                b.Property<int> ("TenantIp")
                        .HasColumnType ("int")
                        .HasColumnName ("TENANT_IP");
                
                b.Property<string> ("Type")
                        .IsRequired ()
                        .HasMaxLength (25)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(25)")
                        .HasColumnName ("TYPE");
                
                b.HasKey ("CloudId")
                        .HasName ("PK_IP_CLOUD");
                
                b.HasIndex ("Name")
                        .IsUnique ()
                        .HasDatabaseName ("IX_IP_CLOUD_N");
                
                b.ToTable ("IP_CLOUD", "nornenia");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                b.Property<int> ("Id")
                        .ValueGeneratedOnAdd ()
                        .HasColumnType ("int")
                        .HasColumnName ("ID");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn (b.Property<int> ("Id"));
                
                b.Property<string> ("ClientState")
                        .HasMaxLength (300)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(300)")
                        .HasColumnName ("CLIENT_STATE");
                
                b.Property<int> ("CloudId")
                        .HasColumnType ("int")
                        .HasColumnName ("CLOUD_ID");
                
                b.Property<string> ("Delta")
                        .HasMaxLength (300)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(300)")
                        .HasColumnName ("DELTA");
                
                b.Property<DateTime?> ("Expiration")
                        .HasColumnType ("datetime2")
                        .HasColumnName ("EXPIRATION");
                
                b.Property<string> ("FolderUri")
                        .HasMaxLength (300)
                        .HasColumnType ("nvarchar(300)")
                        .HasColumnName ("FOLDER_URI");
                
                b.Property<string> ("ResourcePath")
                        .IsRequired ()
                        .HasMaxLength (300)
                        .HasColumnType ("nvarchar(300)")
                        .HasColumnName ("RESOURCE_PATH");

                b.Property<byte[]> ("Settings")
                        .HasMaxLength (int.MaxValue)
                        .HasColumnType ("varbinary(max)")
                        .HasColumnName ("SETTINGS");
                
                b.Property<string> ("SubscriptionId")
                        .IsRequired ()
                        .HasMaxLength (50)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(50)")
                        .HasColumnName ("SUBSCRIPTION_ID");
                
                b.HasKey ("Id")
                        .HasName ("PK_IP_CLOUD_O365");
                
                b.HasIndex ("CloudId")
                        .HasDatabaseName ("IX_IP_CLOUD_O365_C");
                
                b.ToTable ("IP_CLOUD_O365", "nornenia");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
            {
                b.Property<int> ("Id")
                        .ValueGeneratedOnAdd ()
                        .HasColumnType ("int")
                        .HasColumnName ("ID");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn (b.Property<int> ("Id"));
                
                b.Property<int> ("CloudId")
                        .HasColumnType ("int")
                        .HasColumnName ("CLOUD_ID");
                
                b.Property<string> ("Docid")
                        .IsRequired ()
                        .HasMaxLength (100)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(100)")
                        .HasColumnName ("DOCID");
                
                b.Property<string> ("ItemCTag")
                        .HasMaxLength (100)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(100)")
                        .HasColumnName ("ITEM_CTAG");
                
                b.Property<string> ("ItemId")
                        .IsRequired ()
                        .HasMaxLength (100)
                        .IsUnicode (false)
                        .HasColumnType ("varchar(100)")
                        .HasColumnName ("ITEM_ID");
                
                b.Property<int> ("UnitId")
                        .HasMaxLength (100)
                        .HasColumnType ("int")
                        .HasColumnName ("UNIT_ID");
                
                b.Property<string> ("Webdav")
                        .IsRequired ()
                        .HasMaxLength (100)
                        .HasColumnType ("nvarchar(100)")
                        .HasColumnName ("WEBDAV");
                
                b.Property<string> ("Weburl")
                        .IsRequired ()
                        .HasMaxLength (100)
                        .HasColumnType ("nvarchar(100)")
                        .HasColumnName ("WEBURL");
                
                b.HasKey ("Id")
                        .HasName ("PK_IP_CLOUD_O365_ITEM");
                
                b.HasIndex ("CloudId")
                        .HasDatabaseName ("IX_IP_CLOUD_O365_ITEM_C");
                
                b.HasIndex ("Docid")
                        .HasDatabaseName ("IX_IP_CLOUD_O365_ITEM_D");
                
                b.HasIndex ("ItemId")
                        .HasDatabaseName ("IX_IP_CLOUD_O365_ITEM_I");
                
                b.ToTable ("IP_CLOUD_O365_ITEM", "nornenia");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                b.HasOne ("cyroRel.CloudSync.DB.TabCloud", "Cloud")
                        .WithMany ("O365Clouds")
                        .HasForeignKey ("CloudId")
                        .OnDelete (DeleteBehavior.Cascade)
                        .IsRequired ()
                        .HasConstraintName ("FK_IP_CLOUD_O365");
                
                b.Navigation ("Cloud");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
            {
                b.HasOne ("cyroRel.CloudSync.DB.TabCloudO365", "Cloud")
                        .WithMany ("Items")
                        .HasForeignKey ("CloudId")
                        .OnDelete (DeleteBehavior.Cascade)
                        .IsRequired ()
                        .HasConstraintName ("FK_IP_CLOUD_O365_ITEM");
                
                b.Navigation ("Cloud");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloud", b =>
            {
                b.Navigation ("O365Clouds");
            });
            
            modelBuilder.Entity ("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                b.Navigation ("Items");
            });
#pragma warning restore 612, 618
        }
    }
}

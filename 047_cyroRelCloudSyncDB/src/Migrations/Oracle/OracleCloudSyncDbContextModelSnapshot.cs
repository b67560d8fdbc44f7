/*
 * Describes to Entity Framework Core the Oracle database shape of three linked tables: a cloud
 * record, its O365 rows and their items. The migrations tooling compares this model against the
 * current one to work out the next migration. BuildModel first sets model-wide defaults, then
 * declares each entity's columns, key, indexes and table, then adds the two required foreign keys,
 * and finally the collection navigations. Entities are named by full type name as strings, so one
 * entity can be configured again in a later block and EF merges the settings. Deleting a cloud row
 * cascades to its O365 rows, and from those to their items.
 */
#pragma warning disable 219, 612, 618
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

#nullable disable

namespace cyroRel.CloudSync.DB.Migrations.Oracle
{
    /// <summary>
    /// Ties this model to OracleCloudSyncDbContext, so the tooling uses it only for migrations of
    /// that context.
    /// </summary>
    [DbContext(typeof(OracleCloudSyncDbContext))]
    class OracleCloudSyncDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // Every table lives in the "nornenia" schema, and each ToTable call names the schema again.
            modelBuilder
                .HasDefaultSchema("nornenia")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Seed 1 and increment 1 for identity columns, so the first inserted row gets key 1
            // and the next gets 2.
            OracleModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud", b =>
            {
                // ValueGeneratedOnAdd together with the identity column below means the database
                // assigns CloudId on insert. NUMBER(10) holds up to 9,999,999,999, which covers
                // every 32-bit int value.
                b.Property<int>("CloudId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("CLOUD_ID");

                OraclePropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("CloudId"), 1L, 1);

                b.Property<int>("ArchiveId")
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("ARCHIVE_ID");

                // NAME is required and Unicode, capped at 100 characters. The unique index below
                // rejects a second row with the same name.
                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(100)
                    .HasColumnType("NVARCHAR2(100)")
                    .HasColumnName("NAME");

                // IsUnicode(false) maps this string to VARCHAR2 rather than NVARCHAR2, so it
                // stores only characters of the database character set.
                b.Property<string>("TenantCloud")
                    .IsRequired()
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(50)")
                    .HasColumnName("TENANT_CLOUD");

                // A plain number column with no foreign key declared on it.
                b.Property<int>("TenantIp")
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("TENANT_IP");

                b.Property<string>("Type")
                    .IsRequired()
                    .HasMaxLength(25)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(25)")
                    .HasColumnName("TYPE");

                // The key constraint name follows the table name IP_CLOUD, not the class name.
                b.HasKey("CloudId")
                    .HasName("PK_IP_CLOUD");

                b.HasIndex("Name")
                    .IsUnique()
                    .HasDatabaseName("IX_IP_CLOUD_N");

                b.ToTable("IP_CLOUD", "nornenia");
            });

            // Each row points back to IP_CLOUD through CLOUD_ID; that relationship is declared
            // further down.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("ID");

                OraclePropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);

                // ClientState, Delta, FolderUri and Settings have no IsRequired, so they map to
                // nullable columns.
                b.Property<string>("ClientState")
                    .HasMaxLength(300)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(300)")
                    .HasColumnName("CLIENT_STATE");

                b.Property<int>("CloudId")
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("CLOUD_ID");

                b.Property<string>("Delta")
                    .HasMaxLength(300)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(300)")
                    .HasColumnName("DELTA");

                // The nullable DateTime gives a nullable column. TIMESTAMP(7) keeps seven
                // fractional-second digits, the same 100 ns resolution as a .NET tick.
                b.Property<DateTime?>("Expiration")
                    .HasColumnType("TIMESTAMP(7)")
                    .HasColumnName("EXPIRATION");

                b.Property<string>("FolderUri")
                    .HasMaxLength(300)
                    .HasColumnType("NVARCHAR2(300)")
                    .HasColumnName("FOLDER_URI");

                b.Property<string>("ResourcePath")
                    .IsRequired()
                    .HasMaxLength(300)
                    .HasColumnType("NVARCHAR2(300)")
                    .HasColumnName("RESOURCE_PATH");

                // 2147483647 is int.MaxValue, so the length imposes no practical cap, and the
                // bytes are stored as a BLOB.
                b.Property<byte[]>("Settings")
                    .HasMaxLength(2147483647)
                    .HasColumnType("BLOB")
                    .HasColumnName("SETTINGS");

                b.Property<string>("SubscriptionId")
                    .IsRequired()
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(50)")
                    .HasColumnName("SUBSCRIPTION_ID");

                b.HasKey("Id")
                    .HasName("PK_IP_CLOUD_O365");

                // A non-unique index, since several O365 rows may share one CLOUD_ID; it serves
                // lookups of the rows for one cloud.
                b.HasIndex("CloudId")
                    .HasDatabaseName("IX_IP_CLOUD_O365_C");

                b.ToTable("IP_CLOUD_O365", "nornenia");
            });

            // This CLOUD_ID refers to the Id of an IP_CLOUD_O365 row, not to IP_CLOUD directly, as
            // the relationship below shows.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("ID");

                OraclePropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);

                b.Property<int>("CloudId")
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("CLOUD_ID");

                b.Property<string>("Docid")
                    .IsRequired()
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(100)")
                    .HasColumnName("DOCID");

                b.Property<string>("ItemCTag")
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(100)")
                    .HasColumnName("ITEM_CTAG");

                b.Property<string>("ItemId")
                    .IsRequired()
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnType("VARCHAR2(100)")
                    .HasColumnName("ITEM_ID");

                b.Property<int>("UnitId")
                    .HasMaxLength(100)
                    .HasColumnType("NUMBER(10)")
                    .HasColumnName("UNIT_ID");

                b.Property<string>("Webdav")
                    .IsRequired()
                    .HasMaxLength(100)
                    .HasColumnType("NVARCHAR2(100)")
                    .HasColumnName("WEBDAV");

                b.Property<string>("Weburl")
                    .IsRequired()
                    .HasMaxLength(100)
                    .HasColumnType("NVARCHAR2(100)")
                    .HasColumnName("WEBURL");

                b.HasKey("Id")
                    .HasName("PK_IP_CLOUD_O365_ITEM");

                // Three non-unique indexes let items be found by parent row, by Docid or by
                // ItemId; duplicates are allowed in each.
                b.HasIndex("CloudId")
                    .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_C");

                b.HasIndex("Docid")
                    .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_D");

                b.HasIndex("ItemId")
                    .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_I");

                b.ToTable("IP_CLOUD_O365_ITEM", "nornenia");
            });

            // A second block for the same entity adds its relationship, and EF merges it with the
            // properties declared earlier.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                // Required foreign key with cascade: deleting an IP_CLOUD row removes its
                // IP_CLOUD_O365 rows. Cloud is the reference on this side, and O365Clouds is the
                // collection on the other.
                b.HasOne("cyroRel.CloudSync.DB.TabCloud", "Cloud")
                    .WithMany("O365Clouds")
                    .HasForeignKey("CloudId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_IP_CLOUD_O365");

                b.Navigation("Cloud");
            });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
            {
                // The same pattern one level down, though this navigation is also named Cloud yet
                // targets TabCloudO365. Deleting an O365 row deletes its items, so deleting an
                // IP_CLOUD row clears both levels.
                b.HasOne("cyroRel.CloudSync.DB.TabCloudO365", "Cloud")
                    .WithMany("Items")
                    .HasForeignKey("CloudId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_IP_CLOUD_O365_ITEM");

                b.Navigation("Cloud");
            });

            // Only the inverse collection navigations remain, declared once both relationships
            // exist.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud", b =>
            {
                b.Navigation("O365Clouds");
            });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
            {
                b.Navigation("Items");
            });
#pragma warning restore 612, 618
        }
    }
}

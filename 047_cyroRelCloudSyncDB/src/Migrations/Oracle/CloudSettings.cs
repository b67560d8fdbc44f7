/*
 * Defines the Oracle migration that adds a nullable binary SETTINGS column to IP_CLOUD_O365 and
 * removes it again on rollback. The class is built with an IDbContextSchema, and both Up and Down
 * send their DDL to the schema that object reports. As a result, one migration class can serve
 * whichever schema the running context is configured for. BuildTargetModel records the whole model
 * once the column exists: three tables chained parent to child by required, cascading foreign
 * keys, each with an identity key and named indexes.
 */
using System;
using cyroRel.CloudSync.DB;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace cyroRel.CloudSync.DB.Migrations.Oracle
{
    /// <summary>
    /// The DbContext attribute binds this migration to the Oracle context. EF Core orders
    /// migrations by the id string in the Migration attribute, so this one runs after TOA, whose id
    /// sorts earlier.
    /// </summary>
    [DbContext(typeof(OracleCloudSyncDbContext))]
    [Migration("20230306131732_CloudSettings")]
    public class CloudSettings : Migration
    {
        /// <summary>
        /// Supplies the schema name for every DDL call in Up and Down. It is set once in the
        /// constructor and never reassigned.
        /// </summary>
        private readonly IDbContextSchema _schema;

        /// <summary>
        /// A null schema is rejected with ArgumentNullException, so no instance can exist whose Up
        /// or Down would dereference a null _schema. Whatever creates this migration has to be able
        /// to provide an IDbContextSchema.
        /// </summary>
        public CloudSettings(IDbContextSchema schema)
        {
            _schema =
                   schema ?? throw new System.ArgumentNullException(nameof(schema));

        }
        /// <summary>
        /// The column is nullable, so existing IP_CLOUD_O365 rows simply hold null and no default
        /// value is needed. The explicit BLOB type and the int.MaxValue length match the Settings
        /// entry in the snapshot below.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<byte[]>(
                name: "SETTINGS",
                table: "IP_CLOUD_O365",
                type: "BLOB",
                maxLength: int.MaxValue,
                nullable: true,
                schema: _schema.Schema);
        }

        /// <summary>
        /// Drops SETTINGS from the same schema Up wrote to, and any bytes stored in it are lost.
        /// FOLDER_URI, which TOA added, is left in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SETTINGS",
                table: "IP_CLOUD_O365",
                schema: _schema.Schema);
        }

        /// <summary>
        /// Snapshot of the model after this migration, identical to TOA's apart from the Settings
        /// property; it names "nornenia" literally while Up and Down use the injected schema.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Sets the snapshot's model-level facts: the default schema, the EF Core version that
            // produced it, and a 128-character limit on identifier names. Every table, key, index
            // and constraint name below stays within that limit.
            modelBuilder
                .HasDefaultSchema("nornenia")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity columns the model-wide key strategy. Each key below also sets seed 1
            // and increment 1, so the first row inserted gets 1 and the next gets 2.
            OracleModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // IP_CLOUD is the top of the hierarchy. CloudId is its identity key, and the other key
            // columns below point back to it.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud", b =>
                {
                    b.Property<int>("CloudId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("CLOUD_ID");

                    OraclePropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("CloudId"), 1L, 1);

                    b.Property<int>("ArchiveId")
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ARCHIVE_ID");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("NVARCHAR2(100)")
                        .HasColumnName("NAME");

                    // IsUnicode(false) is what maps this string to VARCHAR2. Name leaves Unicode
                    // on and therefore maps to NVARCHAR2.
                    b.Property<string>("TenantCloud")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("VARCHAR2(50)")
                        .HasColumnName("TENANT_CLOUD");

                    // TenantIp is a plain int stored as NUMBER(10), which is wide enough for the
                    // full Int32 range. The model declares no relationship for it.
                    b.Property<int>("TenantIp")
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("TENANT_IP");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("VARCHAR2(25)")
                        .HasColumnName("TYPE");

                    b.HasKey("CloudId")
                        .HasName("PK_IP_CLOUD");

                    // Because this index is unique, inserting or renaming an IP_CLOUD row to a
                    // Name that already exists fails at the database.
                    b.HasIndex(new[] { "Name" })
                        .IsUnique()
                        .HasDatabaseName("IX_IP_CLOUD_N");

                    b.ToTable("IP_CLOUD", "nornenia");
                });

            // Each IP_CLOUD_O365 row belongs to exactly one IP_CLOUD row through CloudId.
            // ResourcePath and SubscriptionId are required, while the remaining text, date and
            // binary columns accept null.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ID");

                    OraclePropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    // The nullable DateTime maps to TIMESTAMP(7), which keeps seven
                    // fractional-second digits, the same resolution as .NET ticks.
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

                    // This is the column Up adds. It has the same BLOB type and length and no
                    // IsRequired, which matches nullable: true in Up.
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

                    // The index on CloudId is non-unique, so one IP_CLOUD row can own several
                    // IP_CLOUD_O365 rows.
                    b.HasIndex(new[] { "CloudId" })
                        .HasDatabaseName("IX_IP_CLOUD_O365_C");

                    b.ToTable("IP_CLOUD_O365", "nornenia");
                });

            // Item rows hang off IP_CLOUD_O365. Their CloudId refers to that table's Id, not to
            // IP_CLOUD, as the relationship further down shows. Docid and ItemId each get their
            // own non-unique index.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ID");

                    OraclePropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex(new[] { "CloudId" })
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_C");

                    b.HasIndex(new[] { "Docid" })
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_D");

                    b.HasIndex(new[] { "ItemId" })
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_I");

                    b.ToTable("IP_CLOUD_O365_ITEM", "nornenia");
                });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
                {
                    // This relationship is required and cascades. Deleting an IP_CLOUD row removes
                    // its IP_CLOUD_O365 rows, and through the next relationship their
                    // IP_CLOUD_O365_ITEM rows as well.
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
                    // With TabCloudO365 as the principal, an item's CloudId is matched to that
                    // entity's key, Id. Because the foreign key is required, an item cannot be
                    // saved without an existing IP_CLOUD_O365 row.
                    b.HasOne("cyroRel.CloudSync.DB.TabCloudO365", "Cloud")
                        .WithMany("Items")
                        .HasForeignKey("CloudId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_IP_CLOUD_O365_ITEM");

                    b.Navigation("Cloud");
                });

            // These are the inverse collections of the two relationships above: O365Clouds on
            // TabCloud and Items on TabCloudO365.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud", b =>
                {
                    b.Navigation("O365Clouds");
                });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
                {
                    b.Navigation("Items");
                });
        }
    }
}

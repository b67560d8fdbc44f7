/*
 * Creates, and can undo, three linked SQL Server tables under a schema chosen at run time, and
 * describes the entity model those tables match. Up first ensures the schema exists. It then
 * builds a parent table IP_CLOUD, a child IP_CLOUD_O365 keyed to it, and a grandchild
 * IP_CLOUD_O365_ITEM keyed to the child, and finishes with their indexes. Down drops the three
 * tables in the reverse order. Up and Down take the schema name from the IDbContextSchema held in
 * _schema, while BuildTargetModel rebuilds the same tables, keys, indexes and relationships on a
 * ModelBuilder.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;

#nullable disable

namespace cyroRel.CloudSync.DB.Migrations.MsSql
{
    // The DbContext attribute ties this migration to MsSqlCloudSyncDbContext, so only that context
    // applies it. The Migration attribute's id is the key EF Core sorts and records migrations by,
    // so changing it makes an already-applied database see this migration as new.
    [DbContext(typeof(MsSqlCloudSyncDbContext))]
#pragma warning disable SA1649 // File name should match first type name
    [Migration("20220113130543_InitialCreate")]
#pragma warning restore SA1649 // File name should match first type name
    public class InitialCreate : Migration
    {
        /// <summary>
        /// Supplies the schema for every table, index and foreign key created or dropped in Up and
        /// Down. It is set once in the constructor and only read afterwards.
        /// </summary>
        private readonly IDbContextSchema _schema;

        /// <summary>
        /// There is no parameterless constructor, so whatever instantiates this migration has to
        /// pass in an IDbContextSchema.
        /// </summary>
        public InitialCreate(IDbContextSchema schema)
        {
            // A null schema is rejected here, at construction, rather than surfacing later as a
            // failure in the middle of Up or Down.
            _schema = schema ?? throw new ArgumentNullException(nameof(schema));
        }

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // On SQL Server this creates the schema only when it does not already exist. It has to
            // run before the tables, which are all created inside it.
            migrationBuilder.EnsureSchema(
                name: _schema.Schema);

            // Root table. CLOUD_ID is an IDENTITY column with seed 1 and increment 1, so the first
            // row gets 1, the next 2, and so on. TYPE and TENANT_CLOUD are varchar and hold
            // non-Unicode text only, while NAME is nvarchar. Every column is NOT NULL.
            migrationBuilder.CreateTable(
                name: "IP_CLOUD",
                schema: _schema.Schema,
                columns: table => new
                {
                    CLOUD_ID = table.Column<int>(type: @"int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    TYPE = table.Column<string>(type: @"varchar(25)", unicode: false, maxLength: 25, nullable: false),
                    NAME = table.Column<string>(type: @"nvarchar(100)", maxLength: 100, nullable: false),
                    TENANT_IP = table.Column<int>(type: @"int", nullable: false),
                    TENANT_CLOUD = table.Column<string>(type: @"varchar(50)", unicode: false, maxLength: 50, nullable: false),
                    ARCHIVE_ID = table.Column<int>(type: @"int", nullable: false)
                },
                constraints: table =>
                {
                    // The key is named explicitly so that the constraint name matches the HasName
                    // call in BuildTargetModel.
                    table.PrimaryKey("PK_IP_CLOUD", x => x.CLOUD_ID);
                });

            // This table is created after IP_CLOUD because its foreign key references that table.
            // EXPIRATION, CLIENT_STATE and DELTA accept NULL. SUBSCRIPTION_ID, RESOURCE_PATH and
            // CLOUD_ID are required.
            migrationBuilder.CreateTable(
                name: "IP_CLOUD_O365",
                schema: _schema.Schema,
                columns: table => new
                {
                    ID = table.Column<int>(type: @"int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CLOUD_ID = table.Column<int>(type: @"int", nullable: false),
                    SUBSCRIPTION_ID = table.Column<string>(type: @"varchar(50)", unicode: false, maxLength: 50, nullable: false),
                    RESOURCE_PATH = table.Column<string>(type: @"nvarchar(300)", maxLength: 300, nullable: false),
                    EXPIRATION = table.Column<DateTime>(type: @"datetime2", nullable: true),
                    CLIENT_STATE = table.Column<string>(type: @"varchar(300)", unicode: false, maxLength: 300, nullable: true),
                    DELTA = table.Column<string>(type: @"varchar(300)", unicode: false, maxLength: 300, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365", x => x.ID);
                    // Each row must point at an existing IP_CLOUD.CLOUD_ID. Deleting that cloud
                    // row makes SQL Server delete these rows too.
                    table.ForeignKey(
                        name: "FK_IP_CLOUD_O365",
                        column: x => x.CLOUD_ID,
                        principalSchema: _schema.Schema,
                        principalTable: "IP_CLOUD",
                        principalColumn: "CLOUD_ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // This table comes last because its foreign key targets IP_CLOUD_O365. Only ITEM_CTAG
            // accepts NULL; WEBURL and WEBDAV are capped at 100 Unicode characters.
            migrationBuilder.CreateTable(
                name: "IP_CLOUD_O365_ITEM",
                schema: _schema.Schema,
                columns: table => new
                {
                    ID = table.Column<int>(type: @"int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CLOUD_ID = table.Column<int>(type: @"int", nullable: false),
                    DOCID = table.Column<string>(type: @"varchar(100)", unicode: false, maxLength: 100, nullable: false),
                    ITEM_CTAG = table.Column<string>(type: @"varchar(100)", unicode: false, maxLength: 100, nullable: true),
                    UNIT_ID = table.Column<int>(type: @"int", maxLength: 100, nullable: false),
                    ITEM_ID = table.Column<string>(type: @"varchar(100)", unicode: false, maxLength: 100, nullable: false),
                    WEBURL = table.Column<string>(type: @"nvarchar(100)", maxLength: 100, nullable: false),
                    WEBDAV = table.Column<string>(type: @"nvarchar(100)", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365_ITEM", x => x.ID);
                    // This CLOUD_ID references IP_CLOUD_O365.ID, not IP_CLOUD.CLOUD_ID. The
                    // cascades therefore chain: deleting IP_CLOUD row 5 removes every
                    // IP_CLOUD_O365 row with CLOUD_ID 5, and removing O365 row 12 in turn removes
                    // every item with CLOUD_ID 12.
                    table.ForeignKey(
                        name: "FK_IP_CLOUD_O365_ITEM",
                        column: x => x.CLOUD_ID,
                        principalSchema: _schema.Schema,
                        principalTable: "IP_CLOUD_O365",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // The unique index makes NAME unique across IP_CLOUD, so inserting or updating to a
            // name that already exists fails.
            migrationBuilder.CreateIndex(
                name: "IX_IP_CLOUD_N",
                schema: _schema.Schema,
                table: "IP_CLOUD",
                column: "NAME",
                unique: true);

            // This index is not unique, so one cloud may own many IP_CLOUD_O365 rows. It speeds up
            // lookups and cascade deletes by parent.
            migrationBuilder.CreateIndex(
                name: "IX_IP_CLOUD_O365_C",
                schema: _schema.Schema,
                table: "IP_CLOUD_O365",
                column: "CLOUD_ID");

            // Indexes the item-to-parent key for joins and cascade deletes. Many items may share
            // one parent.
            migrationBuilder.CreateIndex(
                name: "IX_IP_CLOUD_O365_ITEM_C",
                schema: _schema.Schema,
                table: "IP_CLOUD_O365_ITEM",
                column: "CLOUD_ID");

            // DOCID is indexed for lookup but not made unique, so two items may carry the same
            // DOCID.
            migrationBuilder.CreateIndex(
                name: "IX_IP_CLOUD_O365_ITEM_D",
                schema: _schema.Schema,
                table: "IP_CLOUD_O365_ITEM",
                column: "DOCID");

            // ITEM_ID is likewise indexed for lookup without uniqueness.
            migrationBuilder.CreateIndex(
                name: "IX_IP_CLOUD_O365_ITEM_I",
                schema: _schema.Schema,
                table: "IP_CLOUD_O365_ITEM",
                column: "ITEM_ID");
        }

        /// <summary>
        /// Drops go child first. Dropping IP_CLOUD or IP_CLOUD_O365 while a foreign key still
        /// references it would fail. Dropping the tables also removes their indexes and keys, but
        /// the schema made by EnsureSchema stays.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "IP_CLOUD_O365_ITEM",
                schema: _schema.Schema);

            migrationBuilder.DropTable(
                name: "IP_CLOUD_O365",
                schema: _schema.Schema);

            migrationBuilder.DropTable(
                name: "IP_CLOUD",
                schema: _schema.Schema);
        }

        /// <summary>
        /// Describes the model as it stands once Up has run. Entity types are named by string, so
        /// the description does not depend on the current CLR classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The default schema here is a fixed string literal rather than _schema.Schema. The
            // 128-character limit matches SQL Server's identifier length, the length EF Core uses
            // when shortening generated names.
            modelBuilder
                .HasDefaultSchema("nornenia")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default way integer keys in this model get their values.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Maps the entity TabCloud to IP_CLOUD. Property types, lengths and Unicode flags
            // mirror the columns created in Up.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud", b =>
                {
                    b.Property<int>("CloudId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("CLOUD_ID");

                    // Marks CloudId as IDENTITY, matching the SqlServer:Identity annotation on
                    // CLOUD_ID in Up.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("CloudId"));

                    b.Property<int>("ArchiveId")
                        .HasColumnType("int")
                        .HasColumnName("ARCHIVE_ID");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
                        .HasColumnName("NAME");

                    b.Property<string>("TenantCloud")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("TENANT_CLOUD");

                    b.Property<int>("TenantIp")
                        .HasColumnType("int")
                        .HasColumnName("TENANT_IP");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("varchar(25)")
                        .HasColumnName("TYPE");

                    b.HasKey("CloudId")
                        .HasName("PK_IP_CLOUD");

                    b.HasIndex("Name")
                        .IsUnique()
                        .HasDatabaseName("IX_IP_CLOUD_N");

                    // Places the table in the literal schema, as the default schema above does.
                    b.ToTable("IP_CLOUD", "nornenia");
                });

            // Maps TabCloudO365 to IP_CLOUD_O365. Properties without IsRequired are the nullable
            // columns.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("ID");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("ClientState")
                        .HasMaxLength(300)
                        .IsUnicode(false)
                        .HasColumnType("varchar(300)")
                        .HasColumnName("CLIENT_STATE");

                    b.Property<int>("CloudId")
                        .HasColumnType("int")
                        .HasColumnName("CLOUD_ID");

                    b.Property<string>("Delta")
                        .HasMaxLength(300)
                        .IsUnicode(false)
                        .HasColumnType("varchar(300)")
                        .HasColumnName("DELTA");

                    // A nullable DateTime maps to the nullable datetime2 EXPIRATION column.
                    b.Property<DateTime?>("Expiration")
                        .HasColumnType("datetime2")
                        .HasColumnName("EXPIRATION");

                    b.Property<string>("ResourcePath")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("nvarchar(300)")
                        .HasColumnName("RESOURCE_PATH");

                    b.Property<string>("SubscriptionId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("SUBSCRIPTION_ID");

                    b.HasKey("Id")
                        .HasName("PK_IP_CLOUD_O365");

                    b.HasIndex("CloudId")
                        .HasDatabaseName("IX_IP_CLOUD_O365_C");

                    b.ToTable("IP_CLOUD_O365", "nornenia");
                });

            // Maps TabCloudO365Item to IP_CLOUD_O365_ITEM, including the three non-unique indexes
            // on CloudId, Docid and ItemId.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("ID");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("CloudId")
                        .HasColumnType("int")
                        .HasColumnName("CLOUD_ID");

                    b.Property<string>("Docid")
                        .IsRequired()
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnType("varchar(100)")
                        .HasColumnName("DOCID");

                    b.Property<string>("ItemCTag")
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnType("varchar(100)")
                        .HasColumnName("ITEM_CTAG");

                    b.Property<string>("ItemId")
                        .IsRequired()
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnType("varchar(100)")
                        .HasColumnName("ITEM_ID");

                    b.Property<int>("UnitId")
                        .HasMaxLength(100)
                        .HasColumnType("int")
                        .HasColumnName("UNIT_ID");

                    b.Property<string>("Webdav")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
                        .HasColumnName("WEBDAV");

                    b.Property<string>("Weburl")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
                        .HasColumnName("WEBURL");

                    b.HasKey("Id")
                        .HasName("PK_IP_CLOUD_O365_ITEM");

                    b.HasIndex("CloudId")
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_C");

                    b.HasIndex("Docid")
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_D");

                    b.HasIndex("ItemId")
                        .HasDatabaseName("IX_IP_CLOUD_O365_ITEM_I");

                    b.ToTable("IP_CLOUD_O365_ITEM", "nornenia");
                });

            // Relationships are declared in a second pass, after every entity exists, so each
            // HasOne can refer to its principal type by name.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365", b =>
                {
                    // Required many-to-one relationship from TabCloudO365 to TabCloud through
                    // CloudId, with cascade delete and the constraint name used in Up. TabCloud
                    // reaches its rows through O365Clouds.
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
                    // On this entity, Cloud points to a TabCloudO365, not a TabCloud, matching the
                    // foreign key to IP_CLOUD_O365.ID in Up. The parent lists its rows through
                    // Items.
                    b.HasOne("cyroRel.CloudSync.DB.TabCloudO365", "Cloud")
                        .WithMany("Items")
                        .HasForeignKey("CloudId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_IP_CLOUD_O365_ITEM");

                    b.Navigation("Cloud");
                });

            // The principal-side collection navigations, O365Clouds and Items, are registered
            // last, once the relationships that back them have been declared.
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

/*
 * Creates the first Oracle schema for the cloud sync context: three tables linked by cascading
 * foreign keys. IP_CLOUD is the root, IP_CLOUD_O365 rows point at it, and IP_CLOUD_O365_ITEM rows
 * point at IP_CLOUD_O365. Up ensures the schema, creates the tables parent first and then adds
 * their indexes. Down drops the tables child first. Up and Down place every object in the schema
 * named by the injected IDbContextSchema, while BuildTargetModel gives EF Core a snapshot of the
 * same entities under a fixed schema name. The attributes bind the migration to
 * OracleCloudSyncDbContext and give it the ID EF Core uses to order and record it.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable InconsistentNaming

#pragma warning disable 1573

#nullable disable

namespace cyroRel.CloudSync.DB.Migrations.Oracle
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(OracleCloudSyncDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220113132159_InitialCreate")]
    public class InitialCreate : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        ///     Schema definition
        /// </summary>
        private readonly IDbContextSchema _schema;

        /// <summary>
        /// The schema provider decides which Oracle schema receives every table, key and index
        /// below. With no parameterless constructor, whatever creates this migration must pass one
        /// in.
        /// </summary>
        public InitialCreate(IDbContextSchema schema)
        {
            // Fails at construction on null, so Up and Down never reach a missing schema partway
            // through.
            _schema = schema ?? throw new ArgumentNullException(nameof(schema));
        }

        /// <summary>
        /// Order matters: the schema must exist before tables go into it, and each principal table
        /// must exist before a foreign key can reference it. Indexes come last, once every table
        /// they name has been created.
        /// </summary>
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Called before any CreateTable so that tables and indexes have a schema to go into.
            migrationBuilder.EnsureSchema(
                _schema.Schema);

            // This is the root table. CLOUD_ID is an Oracle identity starting at 1 and stepping by
            // 1, so the first inserted row gets 1 and the next gets 2. TYPE and TENANT_CLOUD are
            // non-Unicode VARCHAR2, while NAME is NVARCHAR2 and can hold Unicode text.
            migrationBuilder.CreateTable(
                "IP_CLOUD",
                table => new
                {
                    CLOUD_ID = table.Column<int>("NUMBER(10)", nullable: false)
                        .Annotation("Oracle:Identity", "START WITH 1 INCREMENT BY 1"),
                    TYPE = table.Column<string>("VARCHAR2(25)", unicode: false, maxLength: 25, nullable: false),
                    NAME = table.Column<string>("NVARCHAR2(100)", maxLength: 100, nullable: false),
                    ARCHIVE_ID = table.Column<int>("NUMBER(10)", nullable: false),
                    TENANT_CLOUD = table.Column<string>("VARCHAR2(50)", unicode: false, maxLength: 50, nullable: false),
                    TENANT_IP = table.Column<int>("NUMBER(10)", nullable: false)
                },
                _schema.Schema,
                table => { table.PrimaryKey("PK_IP_CLOUD", x => x.CLOUD_ID); });


            // Each row belongs to exactly one IP_CLOUD row through a non-nullable CLOUD_ID. Only
            // EXPIRATION, CLIENT_STATE and DELTA may be null; the subscription ID and resource
            // path are required.
            migrationBuilder.CreateTable(
                "IP_CLOUD_O365",
                table => new
                {
                    ID = table.Column<int>("NUMBER(10)", nullable: false).Annotation("Oracle:Identity",
                        "START WITH 1 INCREMENT BY 1"),
                    CLOUD_ID = table.Column<int>("NUMBER(10)", nullable: false),
                    SUBSCRIPTION_ID = table.Column<string>("VARCHAR2(50)", unicode: false, maxLength: 50, nullable: false),
                    RESOURCE_PATH = table.Column<string>("NVARCHAR2(300)", maxLength: 300, nullable: false),
                    EXPIRATION = table.Column<DateTime>("TIMESTAMP(7)", nullable: true),
                    CLIENT_STATE = table.Column<string>("VARCHAR2(300)", unicode: false, maxLength: 300, nullable: true),
                    DELTA = table.Column<string>("VARCHAR2(300)", unicode: false, maxLength: 300, nullable: true)
                },
                _schema.Schema,
                table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365", x => x.ID);
                    // With cascade, deleting an IP_CLOUD row deletes its IP_CLOUD_O365 rows. Those
                    // deletes cascade again through FK_IP_CLOUD_O365_ITEM, so removing one cloud
                    // clears all three levels.
                    table.ForeignKey(
                        "FK_IP_CLOUD_O365",
                        x => x.CLOUD_ID,
                        "IP_CLOUD",
                        principalColumn: "CLOUD_ID",
                        principalSchema: _schema.Schema,
                        onDelete: ReferentialAction.Cascade);
                });

            // In this table CLOUD_ID holds an IP_CLOUD_O365.ID value, not an IP_CLOUD.CLOUD_ID, as
            // the foreign key below shows. DOCID, ITEM_ID, WEBURL and WEBDAV are required, and
            // ITEM_CTAG may be null.
            migrationBuilder.CreateTable(
                "IP_CLOUD_O365_ITEM",
                table => new
                {
                    ID = table.Column<int>("NUMBER(10)", nullable: false).Annotation("Oracle:Identity",
                        "START WITH 1 INCREMENT BY 1"),
                    CLOUD_ID = table.Column<int>("NUMBER(10)", nullable: false),
                    DOCID = table.Column<string>("VARCHAR2(100)", unicode: false, maxLength: 100, nullable: false),
                    ITEM_CTAG = table.Column<string>("VARCHAR2(100)", unicode: false, maxLength: 100, nullable: true),
                    UNIT_ID = table.Column<int>("NUMBER(10)", maxLength: 100, nullable: false),
                    ITEM_ID = table.Column<string>("VARCHAR2(100)", unicode: false, maxLength: 100, nullable: false),
                    WEBURL = table.Column<string>("NVARCHAR2(100)", maxLength: 100, nullable: false),
                    WEBDAV = table.Column<string>("NVARCHAR2(100)", maxLength: 100, nullable: false)
                },
                _schema.Schema,
                table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365_ITEM", x => x.ID);
                    // The principal is IP_CLOUD_O365 and its ID column, so an item can only be
                    // inserted once its parent subscription row exists.
                    table.ForeignKey(
                        "FK_IP_CLOUD_O365_ITEM",
                        x => x.CLOUD_ID,
                        "IP_CLOUD_O365",
                        principalColumn: "ID",
                        principalSchema: _schema.Schema,
                        onDelete: ReferentialAction.Cascade);
                });

            // Unique index: a second IP_CLOUD row with the same NAME is rejected by the database,
            // not by application code.
            migrationBuilder.CreateIndex(
                "IX_IP_CLOUD_N",
                "IP_CLOUD",
                "NAME",
                schema: _schema.Schema,
                unique: true);

            // Non-unique, because one cloud may own many subscription rows. It speeds lookups and
            // cascade deletes by CLOUD_ID.
            migrationBuilder.CreateIndex(
                "IX_IP_CLOUD_O365_C",
                "IP_CLOUD_O365",
                "CLOUD_ID",
                schema: _schema.Schema,
                unique: false);

            // Indexes the foreign key column so that finding or cascade-deleting the items of one
            // subscription row need not scan the whole table.
            migrationBuilder.CreateIndex(
                "IX_IP_CLOUD_O365_ITEM_C",
                "IP_CLOUD_O365_ITEM",
                "CLOUD_ID",
                schema: _schema.Schema,
                unique: false);

            // Non-unique, so several items may share a DOCID, while lookups by it stay indexed.
            migrationBuilder.CreateIndex(
                "IX_IP_CLOUD_O365_ITEM_D",
                "IP_CLOUD_O365_ITEM",
                "DOCID",
                schema: _schema.Schema,
                unique: false);

            // Also non-unique: the same ITEM_ID may appear more than once, for example under
            // different subscription rows.
            migrationBuilder.CreateIndex(
                "IX_IP_CLOUD_O365_ITEM_I",
                "IP_CLOUD_O365_ITEM",
                "ITEM_ID",
                schema: _schema.Schema,
                unique: false);
        }

        /// <summary>
        /// Drops in the reverse of creation order. Each child table goes before the table its
        /// foreign key references, so no drop is blocked by a remaining reference. Indexes and
        /// constraints go with their tables, and the schema itself stays.
        /// </summary>
        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                "IP_CLOUD_O365_ITEM",
                _schema.Schema);

            migrationBuilder.DropTable(
                "IP_CLOUD_O365",
                _schema.Schema);

            migrationBuilder.DropTable(
                "IP_CLOUD",
                _schema.Schema);
        }

        /// <summary>
        /// EF Core compares this snapshot with the current model to work out later migrations.
        /// Entities are named by CLR type name strings, so renaming those classes changes what the
        /// comparison sees.
        /// </summary>
        protected override void BuildTargetModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // The default schema "nornenia" and the identifier limit of 128 come from the model. Table
            // names used in the model must stay within that limit.
            modelBuilder
                .HasDefaultSchema("nornenia")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity columns the model-wide default for generated integer keys, which
            // matches the Oracle:Identity annotations in Up.
            Microsoft.EntityFrameworkCore.OracleModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Maps TabCloud onto IP_CLOUD. Each property names its column and store type, so the
            // snapshot matches what Up creates.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud",
                b =>
                {
                    b.Property<int>("CloudId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("CLOUD_ID");

                    // Marks CloudId as an identity column. Together with ValueGeneratedOnAdd, this
                    // means the database supplies the key on insert.
                    Microsoft.EntityFrameworkCore.OraclePropertyBuilderExtensions.UseIdentityColumn(
                        b.Property<int>("CloudId"));

                    b.Property<int>("ArchiveId")
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ARCHIVE_ID");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("NVARCHAR2(100)")
                        .HasColumnName("NAME");

                    b.Property<string>("TenantCloud")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("VARCHAR2(50)")
                        .HasColumnName("TENANT_CLOUD");

                    b.Property<int>("TenantIp")
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("TENANT_IP");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("VARCHAR2(25)")
                        .HasColumnName("TYPE");

                    // The key name must match the PK_IP_CLOUD constraint created in Up, or the
                    // next comparison would see a rename.
                    b.HasKey("CloudId")
                        .HasName("PK_IP_CLOUD");

                    // Mirrors the unique NAME index from Up, so EF Core knows that names are
                    // unique.
                    b.HasIndex("Name")
                        .IsUnique()
                        .HasDatabaseName("IX_IP_CLOUD_N");

                    b.ToTable("IP_CLOUD", "nornenia");
                });

            // Maps TabCloudO365 onto IP_CLOUD_O365. Properties are listed alphabetically, not in
            // column order, which does not affect the mapping.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365",
                b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ID");

                    Microsoft.EntityFrameworkCore.OraclePropertyBuilderExtensions.UseIdentityColumn(
                        b.Property<int>("Id"));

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

                    // A nullable DateTime matches the nullable TIMESTAMP(7) column, so a
                    // subscription without an expiration stores null.
                    b.Property<DateTime?>("Expiration")
                        .HasColumnType("TIMESTAMP(7)")
                        .HasColumnName("EXPIRATION");

                    b.Property<string>("ResourcePath")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("NVARCHAR2(300)")
                        .HasColumnName("RESOURCE_PATH");

                    b.Property<string>("SubscriptionId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("VARCHAR2(50)")
                        .HasColumnName("SUBSCRIPTION_ID");

                    // Names the key after PK_IP_CLOUD_O365 so it lines up with the constraint in
                    // Up.
                    b.HasKey("Id")
                        .HasName("PK_IP_CLOUD_O365");

                    b.HasIndex("CloudId")
                        .HasDatabaseName("IX_IP_CLOUD_O365_C");

                    b.ToTable("IP_CLOUD_O365", "nornenia");
                });

            // Maps TabCloudO365Item onto IP_CLOUD_O365_ITEM, with the same three indexes that Up
            // creates.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item",
                b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("ID");

                    Microsoft.EntityFrameworkCore.OraclePropertyBuilderExtensions.UseIdentityColumn(
                        b.Property<int>("Id"));

                    b.Property<int>("CloudId")
                        .HasColumnType("NUMBER(10)")
                        .HasColumnName("CLOUD_ID");

                    // IsRequired with IsUnicode(false) matches the non-null VARCHAR2(100) DOCID
                    // column.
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

                    // Names the key after PK_IP_CLOUD_O365_ITEM so it lines up with the constraint
                    // in Up.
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

            // Relationships are declared after every entity block, so both ends already exist in
            // the model. Each TabCloudO365 has one required Cloud, and TabCloud exposes the
            // reverse collection O365Clouds. IsRequired keeps CloudId non-nullable, and Cascade
            // matches the database rule.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365",
                b =>
                {
                    b.HasOne("cyroRel.CloudSync.DB.TabCloud", "Cloud")
                        .WithMany("O365Clouds")
                        .HasForeignKey("CloudId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_IP_CLOUD_O365");

                    b.Navigation("Cloud");
                });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365Item",
                b =>
                {
                    // The Cloud navigation on an item points to a TabCloudO365, not to a TabCloud,
                    // and its parent exposes the items as Items. The cascade mirrors
                    // FK_IP_CLOUD_O365_ITEM.
                    b.HasOne("cyroRel.CloudSync.DB.TabCloudO365", "Cloud")
                        .WithMany("Items")
                        .HasForeignKey("CloudId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_IP_CLOUD_O365_ITEM");

                    b.Navigation("Cloud");
                });

            // Registers the collection navigations on the principal side, completing both ends of
            // the two relationships defined above.
            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloud",
                b => { b.Navigation("O365Clouds"); });

            modelBuilder.Entity("cyroRel.CloudSync.DB.TabCloudO365",
                b => { b.Navigation("Items"); });
        }
    }
}

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace cyroRel.CloudSync.DB.Migrations.Sqlite
{
    /// <summary>
    /// The SQLite migration behind /dbUpgrade (the other migrations are for SQL Server and Oracle).
    /// It creates the tables of the current model (InitialCreate,
    /// TOA and CloudSettings of the other providers in one step), with the same names.
    /// SQLite has no schemas: the schema is passed on and ignored by the provider.
    /// </summary>
    [DbContext(typeof(SqliteCloudSyncDbContext))]
    [Migration("20261213000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        private readonly IDbContextSchema _schema;

        public InitialCreate(IDbContextSchema schema)
        {
            _schema = schema ?? throw new ArgumentNullException(nameof(schema));
        }

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "IP_CLOUD",
                schema: _schema.Schema,
                columns: table => new
                {
                    CLOUD_ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TYPE = table.Column<string>(type: "TEXT", unicode: false, maxLength: 25, nullable: false),
                    NAME = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    TENANT_IP = table.Column<int>(type: "INTEGER", nullable: false),
                    TENANT_CLOUD = table.Column<string>(type: "TEXT", unicode: false, maxLength: 50, nullable: false),
                    ARCHIVE_ID = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD", x => x.CLOUD_ID);
                });

            migrationBuilder.CreateTable(
                name: "IP_CLOUD_O365",
                schema: _schema.Schema,
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CLOUD_ID = table.Column<int>(type: "INTEGER", nullable: false),
                    SUBSCRIPTION_ID = table.Column<string>(type: "TEXT", unicode: false, maxLength: 50, nullable: false),
                    RESOURCE_PATH = table.Column<string>(type: "TEXT", maxLength: 300, nullable: false),
                    EXPIRATION = table.Column<DateTime>(type: "TEXT", nullable: true),
                    CLIENT_STATE = table.Column<string>(type: "TEXT", unicode: false, maxLength: 300, nullable: true),
                    DELTA = table.Column<string>(type: "TEXT", unicode: false, maxLength: 300, nullable: true),
                    FOLDER_URI = table.Column<string>(type: "TEXT", maxLength: 300, nullable: true),
                    SETTINGS = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365", x => x.ID);
                    table.ForeignKey(
                        name: "FK_IP_CLOUD_O365",
                        column: x => x.CLOUD_ID,
                        principalSchema: _schema.Schema,
                        principalTable: "IP_CLOUD",
                        principalColumn: "CLOUD_ID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "IP_CLOUD_O365_ITEM",
                schema: _schema.Schema,
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CLOUD_ID = table.Column<int>(type: "INTEGER", nullable: false),
                    ITEM_ID = table.Column<string>(type: "TEXT", unicode: false, maxLength: 100, nullable: false),
                    ITEM_CTAG = table.Column<string>(type: "TEXT", unicode: false, maxLength: 100, nullable: true),
                    UNIT_ID = table.Column<int>(type: "INTEGER", maxLength: 100, nullable: false),
                    DOCID = table.Column<string>(type: "TEXT", unicode: false, maxLength: 100, nullable: false),
                    WEBURL = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    WEBDAV = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IP_CLOUD_O365_ITEM", x => x.ID);
                    table.ForeignKey(
                        name: "FK_IP_CLOUD_O365_ITEM",
                        column: x => x.CLOUD_ID,
                        principalSchema: _schema.Schema,
                        principalTable: "IP_CLOUD_O365",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(name: "IX_IP_CLOUD_N", schema: _schema.Schema, table: "IP_CLOUD", column: "NAME", unique: true);
            migrationBuilder.CreateIndex(name: "IX_IP_CLOUD_O365_C", schema: _schema.Schema, table: "IP_CLOUD_O365", column: "CLOUD_ID");
            migrationBuilder.CreateIndex(name: "IX_IP_CLOUD_O365_ITEM_C", schema: _schema.Schema, table: "IP_CLOUD_O365_ITEM", column: "CLOUD_ID");
            migrationBuilder.CreateIndex(name: "IX_IP_CLOUD_O365_ITEM_D", schema: _schema.Schema, table: "IP_CLOUD_O365_ITEM", column: "DOCID");
            migrationBuilder.CreateIndex(name: "IX_IP_CLOUD_O365_ITEM_I", schema: _schema.Schema, table: "IP_CLOUD_O365_ITEM", column: "ITEM_ID");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "IP_CLOUD_O365_ITEM", schema: _schema.Schema);
            migrationBuilder.DropTable(name: "IP_CLOUD_O365", schema: _schema.Schema);
            migrationBuilder.DropTable(name: "IP_CLOUD", schema: _schema.Schema);
        }
    }
}

namespace cyroRel.DORMELIA.CMIS.Query;

/// <summary>
/// Keeps column alias name to use in "SELECT" clause of search query.
/// <example>"SELECT [ALIAS] FROM [TABLE]"</example>
/// </summary>
public record AliasName
{
    public AliasName(string Alias, string Name)
    {
        this.Alias = Alias;
        this.Name = Name;
    }

    public AliasName(string Name) : this(null, Name)
    {
    }

    /// <summary>
    /// name to alias column or table name e.g. "SELECT field_name as alias_name" or "SELECT field_name alias_name"
    /// </summary>
    public string Alias { get; init; }

    /// <summary>
    /// column or table full name (example: "[DBO].[catalog]")
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Converts object to string.
    /// </summary>
    /// <returns>string</returns>
    public override string ToString()
    {
        if (string.IsNullOrEmpty(Alias))
            return Name;
        else
            return Name + " AS " + Alias;
    }

    public void Deconstruct(out string Alias, out string Name)
    {
        Alias = this.Alias;
        Name = this.Name;
    }
}

/// <summary>
/// Keeps (catalog) table name in "FROM" clause of search query.
/// Table can be aliased to short name to safe typing.
/// <example>"SELECT [COLUMN] FROM [ALIAS].[COLUMN] [ALIAS]"</example>
/// </summary>
public record TableName : AliasName
{
    public TableName(string Name) : base(Name)
    {
    }

    public TableName(string Alias, string Name) : base(Alias, Name)
    {
    }
}

/*
 * Holds permission flags for type operations and a tree of CMIS type definitions that can be
 * searched depth first by id or copied down to a chosen depth.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Class representing CMIS type mutability.
/// </summary>
public class TypeMutability
{
    public bool? Create { get; set; } = null;

    public bool? Update { get; set; } = null;

    public bool? Delete { get; set; } = null;

    /// <summary>
    /// Each of these getters returns a new instance, so changing one leaves later results
    /// unchanged.
    /// </summary>
    public static TypeMutability None { get => new() { Create = false, Update = false, Delete = false }; }

    public static TypeMutability All { get => new() { Create = true, Update = true, Delete = true }; }

    public static TypeMutability ReadOnly { get => new() { Create = true, Update = false, Delete = false }; }
}

// Definition for CMIS type hierarchy.
public class TypeDescendantsDefinition
{
    public TypeDefinition? Type { get; set; } = null;
    public List<TypeDescendantsDefinition>? Children { get; set; } = null;

    /// <summary>
    /// Checks this node before its children, in list order, and returns the first match or null.
    /// </summary>
    public TypeDefinition? Find(string id)
    {
        if (Type?.Id == id)
        {
            return Type;
        }
        else if (Children != null)
        {
            foreach (var type in Children)
            {
                var result = type.Find(id);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    public TypeDescendantsDefinition GetDescendants(int level, bool addSelf = false)
    {
        // A level of -1 means no depth limit.
        if ( level == -1 )
        {
            level = int.MaxValue;
        }

        // Example: level 2 calls GetChildren(1), which copies the direct children and gives their
        // own Children null via GetChildren(0).
        var copy = new TypeDescendantsDefinition()
        {
            Type = addSelf ? Type : null,
            Children = GetChildren(level - (1))
        };

        return copy;
    }

    private List<TypeDescendantsDefinition>? GetChildren(int level)
    {
        // Returns null when depth is spent or Children is null; an empty Children list yields an
        // empty copy.
        if (level > 0 && Children != null)
        {
            var copy = new List<TypeDescendantsDefinition>();

            foreach (var child in Children)
            {
                var copyChild = new TypeDescendantsDefinition()
                {
                    Type = child.Type,
                    Children = child.GetChildren(level - (1))
                };

                copy.Add(copyChild);
            }

            return copy;
        }

        return null;
    }
}

/*
 * Base for a group of hints that can be switched on or off, written to JSON under the short keys H
 * and E.
 */
using Newtonsoft.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints;

#region HintsBase and derivatives

public abstract class HintsBase
{         
    public abstract HintsBase Clone();
    
    [JsonProperty("H")] 
    public HintsCollection Hints { get; set; }

    [JsonProperty("E")] 
    public bool Enabled { get; set; }

    public HintsBase()
    {
        Hints = new HintsCollection();
    }

    protected HintsBase(HintsBase other)
    {
        Enabled = other.Enabled;
        // The copy gets its own collection through Clone, so other.Hints must not be null.
        Hints = other.Hints.Clone();
    }

    public void SetEnabled(bool enabled)
    {
        Enabled = enabled;
    }
}
#endregion

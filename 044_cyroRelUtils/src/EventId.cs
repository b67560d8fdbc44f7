/*
 * An immutable event identifier made of a numeric Id and an optional display Name. An int converts
 * to it implicitly. ToString shows the Name when one is set and otherwise the Id.
 */
namespace cyroRel.Utils
{
    public readonly struct EventId
    {
        public int Id { get; }

        public string Name { get; }

        public static implicit operator EventId(int i)
        {
            return new EventId(i);
        }

        public static bool operator ==(EventId left, EventId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(EventId left, EventId right)
        {
            return !left.Equals(right);
        }

        public EventId(int id, string name = null)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name ?? Id.ToString();
        }

        /// <summary>
        /// Equality, the == and != operators and GetHashCode use only Id, so EventId(5, "a") equals
        /// EventId(5, "b") and both hash to 5.
        /// </summary>
        public bool Equals(EventId other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            return obj is EventId id && Equals(id);
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}

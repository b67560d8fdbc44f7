namespace cyroRel.Utils
{
    /// <summary>
    /// Builds the status text of a progress range.
    /// </summary>
    public delegate string StatusFormatterDelegate(IProgressRange range);

    /// <summary>
    /// A progress value within Min..Max with an optional status prefix.
    /// </summary>
    public interface IProgressRange
    {
        double Min { get; }

        double Max { get; }

        double Range { get; }

        double Current { get; set; }

        string StatusPrefix { get; set; }

        void UpdateStatus();
    }
}

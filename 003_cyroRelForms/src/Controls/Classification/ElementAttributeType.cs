namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Type of required element attribute.
    /// </summary>
    /// <remarks>Must correspond to cyroRel.Management.Class.ElementAttributeType enum.</remarks>
    /// <see cref="cyroRel.Management.Class.ElementAttributeType"/>
    public enum ElementAttributeType
    {
        /// <summary>Element image.</summary>
        Image = 0,

        /// <summary>Default name.</summary>
        DefaultName,

        /// <summary>Default dates.</summary>
        DefaultDates,

        /// <summary>Default documents abstract.</summary>
        DefaultDescription,       

        /// <summary>Text attribute type.</summary>
        Text,

        /// <summary>Number attribute type.</summary>
        Number,

        /// <summary>Date attribute type.</summary>
        Date
    }
}

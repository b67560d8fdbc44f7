namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Defines the behavior of the <see cref="DiagramConnection"/> when crossing another <see cref="DiagramConnection"/>.
    /// </summary>
    public enum ConnectionLineJumps
    {
        /// <summary>
        /// Indicates that the line's shape doesn't change when it crosses another line.
        /// </summary>
        None,

        /// <summary>
        /// When a line crossing another line is found, an arc shape is created.
        /// </summary>
        Arc,

        /// <summary>
        /// When a line crossing another line is found, a gap appears.
        /// </summary>
        Gap,

        /// <summary>
        /// When a line crossing another line is found, a square shape is created.
        /// </summary>
        Square
    }
}

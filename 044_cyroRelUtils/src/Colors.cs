/*
 * Holds an immutable pair of foreground and background values of any color type; both are set once
 * in the constructor and shown by ToString.
 */
namespace cyroRel.Utils {

    public class Colors < TColor > {

        public TColor Foreground { get; }

        public TColor Background { get; }

        public Colors (
            TColor foreground,
            TColor background
        ) {
            Foreground = foreground;
            Background = background;
        }

        public override string ToString () => $"Colors({Foreground} / {Background})";

    }

}

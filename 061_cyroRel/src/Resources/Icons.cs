// Resource class cyroRel.Resources.Icons (it belongs in cyroRel.Resources, which does not have it; a type in this
// source wins over an imported one). The artwork is not in the repo: each icon is a blank transparent bitmap of the
// size its name gives.
using System.Collections.Concurrent;
using System.Drawing;

namespace cyroRel.Resources
{
    internal static class Icons
    {
        private static readonly ConcurrentDictionary<string, Bitmap> _cache = new ConcurrentDictionary<string, Bitmap>();

        private static Bitmap Get(string name, int size) => _cache.GetOrAdd(name, _ => new Bitmap(size, size));

        internal static Bitmap cyroRel_16 => Get(nameof(cyroRel_16), 16);
        internal static Bitmap cyroRel_32 => Get(nameof(cyroRel_32), 32);
        internal static Bitmap send_document_32 => Get(nameof(send_document_32), 32);
        internal static Bitmap BillboardBullet => Get(nameof(BillboardBullet), 16);
        internal static Bitmap BillboardWarning => Get(nameof(BillboardWarning), 32);
    }
}

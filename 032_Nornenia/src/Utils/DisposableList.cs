/*
 * Wraps a List so that one Dispose call disposes every element it holds. The stream subclass opens
 * files read-only and keeps each stream in the list, so disposing the list closes them all. The
 * elements stay in the list after they are disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Nornenia.Utils
{
    /// <summary>
    /// Generic List, содержащий только элементы с реализованным IDisposable
    /// </summary>
    /// <typeparam name="T">Тип наследника IDisposable</typeparam>
    public class DisposableList<T> : System.Collections.Generic.List<T>, IDisposable
        where T : IDisposable
    {
        #region IDisposable Members

        public void Dispose()
        {
            // Elements are disposed in list order. If one element's Dispose throws, or an element
            // is null, the loop stops and the later elements are not disposed.
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    enumerator.Current.Dispose();
        }

        #endregion
    }

    public class DisposableStreamList : DisposableList<Stream>
    {
        public Stream AddReadOnlyStreamFromFile(string filename)
        {
            // If OpenRead throws, nothing is added to the list. Once added, the stream is owned by
            // the list and is closed by its Dispose.
            var stream = System.IO.File.OpenRead(filename);
            this.Add(stream);
            return stream;
        }
    }
}

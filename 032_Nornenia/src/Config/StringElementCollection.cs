/*
 * Walks a StringElementCollection by index, yielding each element's Value as a string, or the
 * StringElement itself through the explicit generic interface.
 */
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
 
namespace Nornenia.Config
{
    [ConfigurationCollection(typeof(StringElementCollection.StringElement), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public partial class StringElementCollection : ConfigurationElementCollection, IList<string>
    {
        internal class StringElementCollectionEnumerator : IEnumerator<string>, IEnumerator<StringElementCollection.StringElement>
        {
            private StringElementCollection _seReferenceFolders;
            /// <summary>
            /// Starts at -1, before the first element, and only MoveNext advances it.
            /// </summary>
            private int _curIndex;

            public StringElementCollectionEnumerator(StringElementCollection seReferenceFolders)
            {
                _seReferenceFolders = seReferenceFolders;
                _curIndex = -1;
            }
            public string Current
            {
                get { return _seReferenceFolders[_curIndex].Value; }
            }
 
            /// <summary>
            /// Holds no resources, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
                
            }
 
            object IEnumerator.Current
            {
                get { return _seReferenceFolders[_curIndex].Value; }
            }
 
            public bool MoveNext()
            {
                // Count is read on every call, so the bound follows the collection's current size;
                // with Count 2, calls move the index from -1 to 0 and from 0 to 1, then return
                // false, leaving it at 1.
                if (_curIndex + 1 < _seReferenceFolders.Count)
                {
                    _curIndex++;
                    return true;
                }
 
                return false;
            }
 
            public void Reset()
            {
                _curIndex = -1;
            }
 
            StringElementCollection.StringElement IEnumerator<StringElementCollection.StringElement>.Current => _seReferenceFolders[_curIndex];
        }
    }
}

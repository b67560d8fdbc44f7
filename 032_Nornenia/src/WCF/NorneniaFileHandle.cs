using System;
using System.Runtime.Serialization;
using Nornenia.Archive;

namespace Nornenia.WCF
{
    #region standard data access objects

	/// <summary>
	/// Verwaltung von Object-Handles: im Grunde nur ein byte-Array, aber der
	/// Client kann nichts damit anfangen. Lediglich der Server weiß, wie er die
	/// Datei im internen cache findet
	/// </summary>
    [DataContract]
	public class NorneniaFileHandle
	{
        private byte[] myData;
        public NorneniaFileHandle()
        {
        }
        [DataMember]
        public byte[] Data
        {
            get { return this.myData; }
            set { this.myData = value; }
        }
	}


    #endregion

}

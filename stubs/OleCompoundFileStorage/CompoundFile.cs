// Stand-in for the OpenMcdf 2.x compound-file API (CompoundFile, CFStorage, CFStream in namespace
// OleCompoundFileStorage) that 041's PanFile uses; no registry serves it. It hands on to the served
// OpenMcdf 3 (RootStorage/Storage/CfbStream). Only the members 041 calls are here.
using System;
using System.IO;
using OpenMcdf;

namespace OleCompoundFileStorage
{
    /// <summary>An OLE compound file held in memory: opened from a stream, or new; Save writes it out.</summary>
    public class CompoundFile : IDisposable
    {
        private readonly MemoryStream buffer;
        private readonly RootStorage root;

        /// <summary>A new, empty compound file.</summary>
        public CompoundFile()
        {
            buffer = new MemoryStream();
            root = OpenMcdf.RootStorage.Create(buffer, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen);
            RootStorage = new CFStorage(root);
        }

        /// <summary>Opens the compound file in the stream (its content is copied, the stream is not kept).</summary>
        public CompoundFile(Stream stream)
        {
            buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;
            root = OpenMcdf.RootStorage.Open(buffer, StorageModeFlags.LeaveOpen);
            RootStorage = new CFStorage(root);
        }

        public CFStorage RootStorage { get; }

        /// <summary>Writes the whole compound file to the stream.</summary>
        public void Save(Stream stream)
        {
            root.Flush(false);
            buffer.Position = 0;
            buffer.CopyTo(stream);
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            root.Dispose();
            buffer.Dispose();
        }
    }

    /// <summary>A storage (directory) of a compound file.</summary>
    public class CFStorage
    {
        private readonly Storage storage;

        internal CFStorage(Storage storage)
        {
            this.storage = storage;
        }

        public CFStorage GetStorage(string name) => new CFStorage(storage.OpenStorage(name));

        public CFStream GetStream(string name) => new CFStream(storage, name);

        public CFStorage AddStorage(string name) => new CFStorage(storage.CreateStorage(name));

        public CFStream AddStream(string name)
        {
            storage.CreateStream(name).Dispose();
            return new CFStream(storage, name);
        }
    }

    /// <summary>A stream of a compound file, read and written whole.</summary>
    public class CFStream
    {
        private readonly Storage parent;
        private readonly string name;

        internal CFStream(Storage parent, string name)
        {
            this.parent = parent;
            this.name = name;
        }

        public byte[] GetData()
        {
            using (CfbStream s = parent.OpenStream(name))
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public void SetData(byte[] data)
        {
            using (CfbStream s = parent.OpenStream(name))
            {
                s.SetLength(0);
                s.Write(data, 0, data.Length);
            }
        }
    }
}

// Stand-in for the designer SDK's data pipe (Microsoft.DotNet.DesignTools.Protocol.DataPipe), which is not served.
// The pipe carries named values in order; a value the writer left out reads back as its default. Objects
// cross by handle: both ends of one pipe share an object table, as the designer's two processes share proxies.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.DotNet.DesignTools.Protocol.DataPipe
{
    /// <summary>Nested values: an object written as its own properties, read back by the same delegate's counterpart.</summary>
    public static class DataPipeObjectExtensions
    {
        public static void WriteObject<T>(this IDataPipeWriter writer, T value, Action<IDataPipeWriter, T> write) { write(writer, value); }

        public static T ReadObject<T>(this IDataPipeReader reader, Func<IDataPipeReader, T> read) { return read(reader); }
    }

    public interface IDataPipeWriter
    {
        void Write(string name, string value);
        void Write(string name, int value);
        void WriteObject(string name, object value);
    }

    public interface IDataPipeReader
    {
        string ReadString(string name);
        string ReadStringOrDefault(string name);
        int ReadInt32(string name);
        object ReadObject(string name);
    }

    /// <summary>One pipe between the two designer processes: what one end writes, the other reads.</summary>
    public sealed class DataPipe
    {
        private readonly List<object> _objects = new List<object>();
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly Func<object, object> _resolve;

        public DataPipe() : this(null) { }

        /// <summary>A pipe whose reading end maps each object it reads (a client proxy to the server's object, and back).</summary>
        public DataPipe(Func<object, object> resolve) { _resolve = resolve; }

        public IDataPipeWriter CreateWriter() { return new Writer(this); }

        public IDataPipeReader CreateReader() { return new Reader(this, new MemoryStream(_stream.ToArray())); }

        private sealed class Writer : IDataPipeWriter
        {
            private readonly DataPipe _pipe;
            private readonly BinaryWriter _writer;

            public Writer(DataPipe pipe) { _pipe = pipe; _writer = new BinaryWriter(pipe._stream); }

            public void Write(string name, string value) { _writer.Write(name); _writer.Write('S'); _writer.Write(value ?? string.Empty); }

            public void Write(string name, int value) { _writer.Write(name); _writer.Write('I'); _writer.Write(value); }

            public void WriteObject(string name, object value)
            {
                _writer.Write(name);
                _writer.Write('O');
                if (value == null)
                {
                    _writer.Write(-1);
                    return;
                }
                _pipe._objects.Add(value);
                _writer.Write(_pipe._objects.Count - 1);
            }
        }

        private sealed class Reader : IDataPipeReader
        {
            private readonly DataPipe _pipe;
            private readonly BinaryReader _reader;

            public Reader(DataPipe pipe, Stream stream) { _pipe = pipe; _reader = new BinaryReader(stream); }

            private bool Next(string name, char kind)
            {
                var stream = _reader.BaseStream;
                if (stream.Position >= stream.Length)
                    return false;
                var start = stream.Position;
                if (_reader.ReadString() == name && _reader.ReadChar() == kind)
                    return true;
                stream.Position = start;
                return false;
            }

            public string ReadString(string name)
            {
                if (!Next(name, 'S'))
                    throw new InvalidDataException("The pipe holds no string '" + name + "' here.");
                return _reader.ReadString();
            }

            public string ReadStringOrDefault(string name) { return Next(name, 'S') ? _reader.ReadString() : null; }

            public int ReadInt32(string name)
            {
                if (!Next(name, 'I'))
                    throw new InvalidDataException("The pipe holds no Int32 '" + name + "' here.");
                return _reader.ReadInt32();
            }

            public object ReadObject(string name)
            {
                if (!Next(name, 'O'))
                    throw new InvalidDataException("The pipe holds no object '" + name + "' here.");
                var handle = _reader.ReadInt32();
                var value = handle < 0 ? null : _pipe._objects[handle];
                return _pipe._resolve == null ? value : _pipe._resolve(value);
            }
        }
    }
}

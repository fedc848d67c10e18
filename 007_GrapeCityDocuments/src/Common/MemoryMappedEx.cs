/*
 * Opens a read-only memory-mapped view over an already open FileStream by calling
 * MemoryMappedFile.CreateFromFile through reflection, so whichever FileStream overload the runtime
 * provides can be used. The static constructor picks the overload once and records its arity.
 * OpenFile then builds a matching argument array on every call.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;

namespace GrapeCity.Documents.Common
{
    internal static class MemoryMappedEx
    {
        static MemoryMappedEx()
        {
            var methods = typeof(MemoryMappedFile).GetMethods();
            foreach (MethodInfo method in methods)
            {
                // A 6-parameter overload wins and ends the search at once. A 7-parameter one is
                // only remembered, and a 6-parameter one found later can still replace it.
                if(method.Name == nameof(MemoryMappedFile.CreateFromFile))
                {
                    var prs = method.GetParameters();
                    if(prs[0].ParameterType == typeof(FileStream))
                    {
                        if(prs.Length == 6)
                        {
                            _mi = method;
                            _sixParams = true;
                            return;
                        }
                        else if(prs.Length == 7)
                        {
                            _mi = method;
                            continue;
                        }
                    }
                }
            }
        }

        internal static MemoryMappedFile OpenFile(FileStream fs)
        {
            object[] args;
            if (_sixParams)
            {
                args = new object[6];
            }
            else
            {
                args = new object[7];
            }
            args[0] = fs;
            args[1] = null; // map name
            // Capacity 0 maps the whole current length of the file.
            args[2] = 0L; // capacity
            args[3] = MemoryMappedFileAccess.Read;
            if(_sixParams)
            {
                args[4] = HandleInheritability.None;
                // Leaving the stream open means disposing the map does not close fs, which stays
                // with the caller.
                args[5] = true; // leave open                
            }
            else
            {
                // The 7-parameter form takes an extra argument here, before the inheritability
                // flag, and it is passed as null.
                args[4] = null;
                args[5] = HandleInheritability.None;
                args[6] = true; // leave open
            }
            return (MemoryMappedFile)_mi.Invoke(null, args);
        }

        private static readonly MethodInfo _mi;
        private static readonly bool _sixParams;
    }
}

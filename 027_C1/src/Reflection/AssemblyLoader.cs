/*
 * Loads an assembly by name through reflection, caches types looked up in it by full name, and
 * creates instances of those types. AssemblyLoader holds one loaded assembly and a name-to-type
 * dictionary. LoadType fills the dictionary, TypeCollection gives indexed read access to it, and
 * CreateInstance(string) calls LoadType before reading Types and activating the type. Reflection
 * and activation errors are wrapped in AssemblyLoadingException, which records the full name of
 * the assembly the loader held when the error was raised. Loading another assembly drops the
 * previous one and empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace C1.Reflection
{
    /// <summary>
    /// Represents an error related to loading assemlies.
    /// </summary>
    public sealed class AssemblyLoadingException : Exception
    {
        /// <summary>
        /// Both constructors read the loader's AssemblyName when the exception is built, so
        /// Assembly is null when the loader held no assembly, as after a failed LoadAssembly.
        /// </summary>
        internal AssemblyLoadingException(string message, AssemblyLoader loader)
            : base(message)
        {
            this.Assembly = loader.AssemblyName;
        }

        internal AssemblyLoadingException(string message, AssemblyLoader loader, Exception innerException)
            : base(message, innerException)
        {
            this.Assembly = loader.AssemblyName;
        }

        /// <summary>
        /// Gets a string containing assembly name loaded.
        /// </summary>
        public string Assembly { get; private set; }
    }

    /// <summary>
    /// Read-only view over the loader's type cache; it keeps the dictionary it is given rather than
    /// a copy, so types loaded later through the same loader appear in it.
    /// </summary>
    internal class TypeCollection
    {
        private Dictionary<string, Type> _types;
        public TypeCollection(Dictionary<string, Type> types) 
        {
            _types = types;
        }

		public Type this[string name]
		{
            // A name that is not in the cache yields null instead of throwing
            // KeyNotFoundException.
            get { return _types.ContainsKey(name) ? _types[name] : null; }
		}
    }

    internal class AssemblyLoader
    {
		/// <summary>
		/// The single loaded assembly, null until LoadAssembly succeeds; IsValid and AssemblyName
		/// both read it.
		/// </summary>
		private Assembly _assembly;
		/// <summary>
		/// Maps full type name to Type; only LoadType fills it, and LoadAssembly empties it when a
		/// new assembly replaces an old one.
		/// </summary>
		private Dictionary<string, Type> _types;

        public AssemblyLoader()
        {
            _assembly = null;
            _types = new Dictionary<string, Type>();
        }

        public AssemblyLoader(string assemblyName)
        {
            // _types is still null at this point; LoadAssembly only clears it when an assembly is
            // already loaded, which is never true inside the constructor, so the dictionary can be
            // created afterwards.
            LoadAssembly(assemblyName);
            _types = new Dictionary<string, Type>();
        }

        public string AssemblyName
        {
            get
            {
                return _assembly?.FullName;
            }
        }

        public TypeCollection Types 
        {
            get
            {
                return new TypeCollection(_types);
            }
        }

        public bool IsValid
        {
            get
            {
                return _assembly != null;
            }
        }

        /// <summary>
        /// Activates through the public parameterless constructor. A null type is rejected, any
        /// activation error is wrapped together with the type name, and null is returned only when
        /// activation itself yields null.
        /// </summary>
        public object CreateInstance(System.Type type)
        {
            if(type != null)
            {
                try
                {
                    object instance = Activator.CreateInstance(type);
                    if (instance != null)
                    {
                        return instance;
                    }
                }
                catch (Exception ex)
                {
                    throw new AssemblyLoadingException(string.Format("Unable to create instance of type: {0}", type.ToString()), this, ex);
                }
            }
            else
            {
                throw new AssemblyLoadingException("Can not create instance of type null.", this);
            }

            return null;
        }

		/// <summary>
		/// Resolves name through LoadType, so it throws when no assembly is loaded or name is
		/// empty, and returns null when the assembly defines no such type.
		/// </summary>
		public object CreateInstance(string name, object[] args = null)
		{
            if(LoadType(name))
            {
                Type type = Types[name];
                if(type != null)
                {
                    try
                    {
                        object instance = null;
                        // Only a non-null args array takes the binding-flag path, which also
                        // matches non-public constructors; an empty array can therefore reach a
                        // non-public parameterless constructor, while null needs a public one.
                        if (args != null)
                        {
                            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance;
                            instance = Activator.CreateInstance(type, flags, null, args, null);
                        }
                        else
                        {
                            instance = Activator.CreateInstance(type);
                        }
                        if (instance != null)
                        {
                            return instance;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new AssemblyLoadingException(string.Format("Unable to create instance of type: {0}", name), this, ex);
                    }               
                }
            }
            return null;
        }

        /// <summary>
        /// Drops the previous assembly and its cached types before loading, so on failure the
        /// loader is left empty and the thrown exception carries a null Assembly.
        /// </summary>
        public bool LoadAssembly(string assemblyName)
        {
            if(_assembly != null)
            {
                _assembly = null;
                _types.Clear();
            }
            try
            {
                _assembly = Assembly.Load(assemblyName);
            }
            catch (Exception ex)
            {
                throw new AssemblyLoadingException(string.Format("Unable to load assembly: {0}", assemblyName), this, ex); 
            }
            // Assembly.Load reports failure by throwing, so a normal return here yields true.
            return _assembly != null;
        }

        /// <summary>
        /// Returns true when the type is cached or found. A name the assembly does not define
        /// returns false, because Assembly.GetType(string) returns null for it. Throws when no
        /// assembly is loaded or the name is null or empty.
        /// </summary>
        public bool LoadType(string typeFullName)
        {
            if (_assembly != null)
            {
                if (string.IsNullOrEmpty(typeFullName))
                {
                    throw new AssemblyLoadingException("Can not create instance of type null.", this);
                }

                // A cache hit skips the reflection lookup, and it also keeps the Add below from
                // ever meeting a duplicate key.
                if (_types.ContainsKey(typeFullName))
                {
                    return true;
                }

                Type type = null;
                try
                {
                    type = _assembly.GetType(typeFullName);
                }
                catch(Exception ex)
                {
                    throw new AssemblyLoadingException(string.Format("Unable to load type: {0}", typeFullName), this, ex);
                }

                if (type != null)
                {
                    _types.Add(typeFullName, type);
                    return true;
                }
            }
            else
            {
                throw new AssemblyLoadingException("Assembly is not loaded.", this);
            }
            return false;
        }
    }
}

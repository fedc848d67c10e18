using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace C1.Util.Licensing {
	//PRQA S 1013 2
	// This context is useful for assemblies like C1Input.NET.dll where there is no .config file to CodeBase
	// for the license to be retrieved.
	internal static class SafeLicenseContext {
		//PRQA S 3218 1
		static Hashtable _savedLicenseKeys = new Hashtable();
		static Dictionary<Assembly, bool> _regularMethodFailed = new Dictionary<Assembly, bool>();
		internal static string GetSavedLicenseKey(LicenseContext context, Type type, Assembly resAsm) {
			//PRQA S 4657 3
			string key = (string)_savedLicenseKeys[type.AssemblyQualifiedName];
			if (key != null) return key;

			// call the regular saved license method, but only once:
			// because if it fails once in an Assembly, it WILL fail many, many times
			bool regularMethodFailed;
			// The regular lookup is skipped for an assembly where it already threw. A null
			// assembly is always retried.
			if (resAsm == null || !_regularMethodFailed.TryGetValue(resAsm, out regularMethodFailed)) {
				try {
					// look for saved key or design-time license
					//PRQA S 4658 1
					key = context.GetSavedLicenseKey(type, resAsm);
					if(!string.IsNullOrEmpty(key)) {
						_savedLicenseKeys[type.AssemblyQualifiedName] = key;
						return key;
					}
				}
#pragma warning disable 0168
				catch (Exception exception) //PRQA S 2502, 2510
				{
					if (resAsm != null)
						_regularMethodFailed[resAsm] = true; // to avoid calling this method again ever on this Assembly
				}
#pragma warning restore 0168
			}

            //
            // some context do not support GetSavedLicenseKey(Type)
            // in that that case, gather the exruntime license explicitly.
            try {
                // Reads license resources directly. Any failure here means no key is found.
                key = GetSavedLicenseKeySafer(context, type, resAsm);
                //PRQA S 4658 1
                if (!string.IsNullOrEmpty(key)) {
                    _savedLicenseKeys[type.AssemblyQualifiedName] = key;
                    return key;
                }
            }
            catch (Exception exception) //PRQA S 2502, 2510
            {
            }
            return null;
        }

        //PRQA S 4026 2 //multiple return statements
        private static string GetSavedLicenseKeySafer(LicenseContext context, Type type, Assembly resAsm) {
			//PRQA S 3981 L1
            Uri resourceUri = null;
			// With no assembly given, the AppDomain license file is resolved against the
			// application base.
			if (resAsm == null) {
				AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
				string licenseFileName = setup.LicenseFile;
				//PRQA S 2743 3
				//PRQA S 3416 1
				if (licenseFileName != null && // check this AND the normal license file...
					setup.ApplicationBase != null) {
					resourceUri = new Uri(new Uri(setup.ApplicationBase), licenseFileName);
				}
			}
			if (resourceUri == null) {
				// no license file, just look for the (machine.config) and entry assy
				if (resAsm == null) {
					resAsm = Assembly.GetEntryAssembly();
				}

				if (resAsm == null) { //PRQA S 4317
                    // try to get license from other assemblies in the appdomain
					Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
					Array.Reverse(asms);
					//PRQA S 1701, 1702 2
					foreach (Assembly currentAsm in asms) {
						if (!ProviderInfo.IsDynamicAssembly(currentAsm)) {
							try {
                                // The resource name is expected to be the file name of the
                                // assembly's code base plus ".licenses".
                                string localpath = GetLocalPath(currentAsm.EscapedCodeBase);
                                //PRQA S 4400 1
                                string name = new FileInfo(localpath).Name;
							    var stream = CaseInsensitiveManifestResourceStreamLookup(currentAsm, name+".licenses");
							    if (stream != null) {
							        Deserialize(stream, name);
							        break;
							    }
							}
							catch {
							}
						}
					}
				} else if (!ProviderInfo.IsDynamicAssembly(resAsm)) {//PRQA S 3916
                    Stream stream = null;
					string asmName = resAsm.ManifestModule.Name;
					//PRQA S 3385 2
					string licName = asmName + ".licenses" ;
					//PRQA S 4658 4
					stream = CaseInsensitiveManifestResourceStreamLookup(resAsm, licName); 
					if (stream != null) { //PRQA S 4217
                        Deserialize(stream, asmName);
                    }
				}
			} else {
				// The license file URI may be remote. It is opened with the default credentials.
				Stream stream = OpenRead(resourceUri);

				if (stream != null) {
					string[] segments = resourceUri.Segments;
					//PRQA S 3385 2
					string fileName = segments[segments.Length - 1]; //PRQA S 3600
					// Throws for a file name without a dot. The caller's catch turns that into no
					// key.
					string name = fileName.Substring(0, fileName.LastIndexOf(".")); //PRQA S 3600

					Deserialize(stream, name);
				}
			}

			// Every deserialized key has been merged into the cache, so this lookup covers all of
			// them.
			return (string)_savedLicenseKeys[type.AssemblyQualifiedName];
		}
		
		private static string GetLocalPath(string fileName) {
			Uri uri = new Uri(fileName);
			return uri.LocalPath + uri.Fragment;
		}

		//PRQA S 3007, 3630 2
		private static Stream CaseInsensitiveManifestResourceStreamLookup(Assembly satellite, string name) 
		{	// satellite assembly culture lookup is supported, but the culture string's case must be an exact match
			// The .exe.licenses and .dll.licenses names built from the simple assembly name are
			// also accepted, in any case.
			string sateliteFullName = satellite.FullName.Split(new char[] { ',' })[0];
			foreach (string existingResourceName in satellite.GetManifestResourceNames()) {
				if (string.Compare(existingResourceName, name, StringComparison.OrdinalIgnoreCase) == 0 ||
					string.Compare(existingResourceName, sateliteFullName + ".exe.licenses", StringComparison.OrdinalIgnoreCase) == 0 ||
					string.Compare(existingResourceName, sateliteFullName + ".dll.licenses", StringComparison.OrdinalIgnoreCase) == 0) {
					name = existingResourceName; // found it
					break;
				}
			}
			// If no resource matched, the original name is used as is, and a missing resource
			// yields null.
			return satellite.GetManifestResourceStream(name);
		}

		//PRQA S 3006 L1
		private static void Deserialize(Stream stream, string key) {
			LicensesFileReader reader = new LicensesFileReader(stream);
			//PRQA S 4658 L1
			//PRQA S 4657 L1
			if (reader != null && reader.IsValid) {
				//Deserialize the licenses file to a Hashtable for efficient lookups
				Hashtable lks = reader.GetHashtable();
				foreach (string k in lks.Keys)
					_savedLicenseKeys[k] = lks[k];
			}
		}

		// refactored this separately because we want to catch any errors when not requested
		private static Stream OpenRead(Uri resourceUri) {
			WebClient webClient = new WebClient();
			webClient.Credentials = CredentialCache.DefaultCredentials;
			return webClient.OpenRead(resourceUri.ToString());
		}

		private class LicensesFileReader {
			string[] _controlNames;
			string[] _licenseKeys;

			string _assemblyName;

			byte[] _buffer;
			int _bufferLength;
			int _position;
			bool _isValid = true;

			Dictionary<int, object> _loadedObjects = new Dictionary<int, object>();

			public LicensesFileReader(Stream stream) {
				// The whole stream is read in one call. The parse requires that every byte read is
				// consumed.
				int length = (int)stream.Length;
				_buffer = new byte[length];
				_bufferLength = stream.Read(_buffer, 0, _buffer.Length);

				ParseLicenses();

				_buffer = null;
			}

			public bool IsValid {
				get { return _isValid; }
			}

			//PRQA S 2008 L2
			public Hashtable GetHashtable() {
				Hashtable ht = null;
				if (_isValid) {
					ht = new Hashtable();
					//PRQA S 3006 3 
					for (int i = 0; i < _controlNames.Length; i++) {
						// Names and keys are paired by index. A duplicate control name makes Add
						// throw.
						ht.Add(_controlNames[i], _licenseKeys[i]);
					}
				}
				return ht;
			}

			// check if the data is in the expected format...
			private void Expect(string hexdump) {
				string hex = hexdump.Replace(" ", string.Empty);
				//PRQA S 3000 L1
				for (int i = 0; i < hex.Length / 2; i++) {
					string bb = hex.Substring(i * 2, 2);
					//PRQA S 3414 2
					if (bb != "??") {
						byte k = byte.Parse(bb, System.Globalization.NumberStyles.HexNumber);
						byte b = _buffer[_position + i];
						if (k != b)
							throw new System.Exception("invalid file");
					}
				}
				_position += (hex.Length / 2);
			}

			//PRQA S 2425 L1
			private int ReadVariableLengthInteger() {
				// Each byte holds 7 bits, and a set high bit means more bytes follow, up to three.
				// For example, 0x85 0x01 gives 5 | (1 << 7) = 133.
				int b0 = ReadByte();
				//PRQA S 3003 3
				if (b0 > 127) {
					int b1 = ReadByte();
					b0 = (b0 & 127) | ((b1 & 127) << 7);
					if (b1 > 127) {
						int b2 = ReadByte();
						b0 |= (b2 << 14);
					}
				}
				return b0;
			}
			//PRQA E 2425 L1

			// Consume a byte from the buffer
			private byte ReadByte() {
				byte b = _buffer[_position];
				_position++;
				return b;
			}

			private int ReadInt() {
				//PRQA S 3218 1
				int i = (int)_buffer[_position + 0] 
					| ((int)_buffer[_position + 1] << 8)
					| ((int)_buffer[_position + 2] << 16)
					| ((int)_buffer[_position + 3] << 24);
				_position += 4;
				return i;
			}

			// maintain context for objects that were loaded in case they're 
			// referenced later in the data file
			private void RegisterLoadedObject(int objectid, object obj) {
				_loadedObjects[objectid] = obj;
			}

			// retrieve a previously loaded object by ID (in case it's referenced again)
			private object GetObjectReference(int objectid) {
				//PRQA S 3218 1
				object obj = _loadedObjects[objectid];
				return obj;
			}

			//PRQA S 2425 L1
			// Read a string out of the buffer at the 
			private string ReadString() {
				//PRQA S 3218 3
				int eltype = ReadByte();
				int objectid = ReadInt(); //PRQA S 3384
				// 0x09 refers back to a string read earlier under the same id. 0x06 is a new
				// length-prefixed UTF-8 string. Any other tag aborts the parse.
				if (eltype == 0x09) //PRQA S 4400
                {
                    // back reference
                    string str = (string)GetObjectReference(objectid);
                    return str;
				} else if (eltype == 0x06) {
					// GUID of string value
					int length = ReadVariableLengthInteger();
					char[] chars = Encoding.UTF8.GetChars(_buffer, _position, length);
					string str = new string(chars);
					_position += length;
					RegisterLoadedObject(objectid, str);
					return str;
				}
				throw new System.Exception("invalid file");
			}
			//PRQA E 2425 L1

			private string[] ReadStringArray() {
				//PRQA S 4658 L1
				Expect("10"); // type of string[] array
				int objid = ReadInt();
				int arraylen = ReadInt();
				List<string> items = new List<string>();
				for (int j = 0; j < arraylen; j++) {
					string str = ReadString();
					items.Add(str);
				}
				string[] sa = items.ToArray();
				// Registered under its id so a later back reference can resolve it.
				RegisterLoadedObject(objid, sa);
				return sa;
			}

			//PRQA S 3006 L1
            private void ParseLicenses()
			{
                //PRQA S 3384
                // BinaryFormatter
                Expect("00010000 00ffffff ff010000 00000000");
                Expect("00100100 00000200 0000             ");
				_assemblyName = ReadString();
                Expect("           090300 00000403 0000001c");
                Expect("53797374 656d2e43 6f6c6c65 6374696f");
                Expect("6e732e48 61736874 61626c65 07000000");
                Expect("0a4c6f61 64466163 746f7207 56657273");
                Expect("696f6e08 436f6d70 61726572 10486173");
                Expect("68436f64 6550726f 76696465 72084861");
                Expect("73685369 7a65044b 65797306 56616c75");
                Expect("65730000 03030005 050b081c 53797374");
                Expect("656d2e43 6f6c6c65 6374696f 6e732e49");
                Expect("436f6d70 61726572 24537973 74656d2e");
                Expect("436f6c6c 65637469 6f6e732e 49486173");
                Expect("68436f64 6550726f 76696465 7208ec51");
                Expect("383f??00 00000a0a ??000000 09040000");
                // Hashtable
                Expect("00090500 0000");

				_controlNames = ReadStringArray();
				_licenseKeys = ReadStringArray();
				Expect("0b");  //END
				// Trailing bytes after the end marker make the whole file invalid.
				if (_position != _bufferLength)
					throw new System.Exception("LicenseFileReader5"); // not all the buffer content have been read
			}
		}
	}
}

// Plain stand-in for Unity's Resources. Load and LoadAll find, in order, the prefabs and assets
// the start registered (Engine.RegisterResource) and then the files under the resources folder
// (src/Resources): JSON into a ScriptableObject's serialized fields, and any other file into a
// blank asset of the requested type (an AudioClip for a sound file when none is asked), named
// after the file. A file gives the same asset every time it is loaded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Registered assets match keys without regard to case, and LoadAll returns them in the order
    /// of their first registration. Assets made from files are cached per file and concrete type in
    /// _loaded, and are made again if destroyed. Match then returns the asset itself or, for a
    /// prefab asked for as a component type, that component. LoadAll skips any file whose key a
    /// registered asset already took.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<string> _registeredOrder = new List<string>();
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        static string _folder;

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            Object asset;
            if (_registered.TryGetValue(key, out asset))
            {
                Object match = Match(asset, systemTypeInstance);
                if (match != null)
                {
                    return match;
                }
            }
            foreach (string file in FilesNamed(key))
            {
                Object loaded = FromFile(file, systemTypeInstance);
                if (loaded != null)
                {
                    return loaded;
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        // Everything in the folder at path and its subfolders (or the file at path).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            var found = new List<Object>();
            var taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string registered in _registeredOrder)
            {
                if (key.Length == 0 || registered.Equals(key, StringComparison.OrdinalIgnoreCase) ||
                    registered.StartsWith(key + "/", StringComparison.OrdinalIgnoreCase))
                {
                    taken.Add(registered);
                    Object match = Match(_registered[registered], systemTypeInstance);
                    if (match != null)
                    {
                        found.Add(match);
                    }
                }
            }
            if (_folder == null)
            {
                return found.ToArray();
            }
            string directory = Path.Combine(_folder, key);
            var files = new List<string>();
            if (Directory.Exists(directory))
            {
                files.AddRange(Directory.GetFiles(directory, "*", SearchOption.AllDirectories));
            }
            else
            {
                files.AddRange(FilesNamed(key));
            }
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) || taken.Contains(KeyOf(file)))
                {
                    continue;
                }
                Object loaded = FromFile(file, systemTypeInstance);
                if (loaded != null)
                {
                    found.Add(loaded);
                }
            }
            return found.ToArray();
        }

        internal static void Register(string path, Object asset)
        {
            string key = Normalize(path);
            if (!_registered.ContainsKey(key))
            {
                _registeredOrder.Add(key);
            }
            _registered[key] = asset;
        }

        internal static void EngineReset(string folder)
        {
            _folder = string.IsNullOrEmpty(folder) ? null : Path.GetFullPath(folder);
            _registered.Clear();
            _registeredOrder.Clear();
            _loaded.Clear();
        }

        // The asset as the type asked for: itself, or a component of a prefab.
        static Object Match(Object asset, Type type)
        {
            if (asset == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            var go = asset as GameObject;
            if (go != null && !typeof(GameObject).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        static Object FromFile(string file, Type type)
        {
            Type concrete = ConcreteType(file, type);
            if (concrete == null)
            {
                return null;
            }
            string cacheKey = file + "|" + concrete.FullName;
            Object asset;
            if (!_loaded.TryGetValue(cacheKey, out asset) || asset == null)
            {
                asset = Create(file, concrete);
                _loaded[cacheKey] = asset;
            }
            return Match(asset, type);
        }

        static Object Create(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject data = ScriptableObject.CreateBlank(type);
                data.name = name;
                EngineJson.Populate(File.ReadAllText(file), data, file);
                ScriptableObject.Wake(data);
                return data;
            }
            if (type == typeof(GameObject))
            {
                return Engine.CreatePrefab(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Asking any file for a component type gives a new prefab carrying that component.
                // Unity returns null unless the file is a prefab that has one.
                return Engine.CreatePrefab(name).AddComponent(type);
            }
            // Any other type becomes a blank instance named after the file, whatever the file
            // holds. Unity returns null when the file is not an asset of that type.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        // The type asked for when it can be made, else AudioClip for a sound file.
        static Type ConcreteType(string file, Type type)
        {
            if (!type.IsAbstract && !type.IsInterface && type != typeof(Object))
            {
                return type;
            }
            Type guess = GuessType(Path.GetExtension(file).ToLowerInvariant());
            return guess != null && type.IsAssignableFrom(guess) ? guess : null;
        }

        static Type GuessType(string extension)
        {
            return extension == ".wav" || extension == ".ogg" ? typeof(AudioClip) : null;
        }

        static IEnumerable<string> FilesNamed(string key)
        {
            if (_folder == null || key.Length == 0)
            {
                return new string[0];
            }
            string directory = Path.Combine(_folder, Path.GetDirectoryName(key) ?? "");
            string name = Path.GetFileName(key);
            var files = new List<string>();
            if (Directory.Exists(directory))
            {
                foreach (string file in Directory.GetFiles(directory))
                {
                    if (!file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    {
                        files.Add(file);
                    }
                }
            }
            files.Sort(StringComparer.Ordinal);
            return files;
        }

        // The Resources path of a file: relative to the folder, without extension.
        static string KeyOf(string file)
        {
            string relative = Path.GetRelativePath(_folder, file);
            string withoutExtension = Path.Combine(Path.GetDirectoryName(relative) ?? "", Path.GetFileNameWithoutExtension(relative));
            return Normalize(withoutExtension);
        }

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }
    }
}

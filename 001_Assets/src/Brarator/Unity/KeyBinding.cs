/*
 * Holds named key bindings with up to two keys each, plus two lookup tables: one by lower-cased
 * name and one by key. CommitChanges rebuilds both tables in full whenever the set changes. The
 * constructor loads eight default bindings. The Values setter and the single-binding CommitChanges
 * both end in the array overload. Get returns null when a name or key has no binding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarator.Unity
{
    public class KeyBinding
    {
        public KeyBinding()
        {
        }

        public string Name { get; set; }

        public KeyCode Key1 { get; set; }

        public KeyCode Key2 { get; set; }
    }

    public class KeyBindingConfig
    {
        private KeyBinding[] _values = new KeyBinding[0];

        private Dictionary<string, KeyBinding> _byName =
            new Dictionary<string, KeyBinding>();

        private Dictionary<KeyCode, KeyBinding> _byKey =
            new Dictionary<KeyCode, KeyBinding>();

        public KeyBindingConfig()
        {
            Default();
        }

        public KeyBinding[] Values
        {
            get { return _values; }
            set { CommitChanges(value); }
        }

        public void CommitChanges(KeyBinding value)
        {
            KeyBinding[] arr = _values;
            // Contains uses reference equality because KeyBinding does not override Equals. A
            // binding not yet in the set is appended to a copy of the array. Otherwise the current
            // array is re-indexed, which picks up edits made to its bindings.
            if (!arr.Contains(value))
            {
                KeyBinding[] newArr = new KeyBinding[arr.Length + 1];
                System.Array.Copy(arr, newArr, arr.Length);
                newArr[arr.Length] = value;
                CommitChanges(newArr);
            }
            else
            {
                CommitChanges(arr);
            }
        }

        public void CommitChanges(KeyBinding[] values)
        {
            var byName = new Dictionary<string, KeyBinding>();
            var byKey = new Dictionary<KeyCode, KeyBinding>();
            // Order decides conflicts: the earlier binding keeps a name or key. A later binding
            // whose lower-cased name repeats is logged and left out of both tables, but it stays
            // in Values. A later key clash is logged and that key is set to None on the binding
            // itself; for example, a second binding on W loses its Key1. Name must not be null,
            // since it is lower-cased.
            foreach (var binding in values)
            {
                string nameKey = binding.Name.ToLower();
                if (byName.ContainsKey(nameKey))
                {
                    Debug.LogError("Key binding with name already exists: " + binding.Name);
                    continue;
                }
                byName.Add(nameKey, binding);
                if (binding.Key1 != KeyCode.None)
                {
                    if (byKey.ContainsKey(binding.Key1))
                    {
                        Debug.LogError("Key binding with key already exists: " + binding.Key1 + " (" + binding.Name + ")");
                        binding.Key1 = KeyCode.None;
                    }
                    else
                    {
                        byKey.Add(binding.Key1, binding);
                    }
                }
                if (binding.Key2 != KeyCode.None)
                {
                    if (byKey.ContainsKey(binding.Key2))
                    {
                        Debug.LogError("Key binding with key already exists: " + binding.Key2 + " (" + binding.Name + ")");
                        binding.Key2 = KeyCode.None;
                    }
                    else
                    {
                        byKey.Add(binding.Key2, binding);
                    }
                }
            }
            // The tables are built in locals and swapped in together with the array. An exception
            // part-way through leaves the previous array and tables in use, though keys already
            // cleared on bindings stay cleared.
            _values = values;
            _byName = byName;
            _byKey = byKey;
        }

        public KeyBinding Get(string name)
        {
            KeyBinding binding;
            _byName.TryGetValue(name.ToLower(), out binding);
            return binding;
        }

        public KeyBinding Get(KeyCode key)
        {
            KeyBinding binding;
            _byKey.TryGetValue(key, out binding);
            return binding;
        }

        public void Default()
        {
            CommitChanges(new[]
            {
                new KeyBinding { Name = "Forward", Key1 = KeyCode.W, Key2 = KeyCode.UpArrow },
                new KeyBinding { Name = "Backward", Key1 = KeyCode.S, Key2 = KeyCode.DownArrow },
                new KeyBinding { Name = "Left", Key1 = KeyCode.A, Key2 = KeyCode.LeftArrow },
                new KeyBinding { Name = "Right", Key1 = KeyCode.D, Key2 = KeyCode.RightArrow },
                new KeyBinding { Name = "Turn Left", Key1 = KeyCode.Q, Key2 = KeyCode.Keypad7 },
                new KeyBinding { Name = "Turn Right", Key1 = KeyCode.E, Key2 = KeyCode.Keypad9 },
                new KeyBinding { Name = "Weapon 1", Key1 = KeyCode.Alpha1, Key2 = KeyCode.Keypad1 },
                new KeyBinding { Name = "Weapon 2", Key1 = KeyCode.Alpha2, Key2 = KeyCode.Keypad2 }
            });
        }
    }
}

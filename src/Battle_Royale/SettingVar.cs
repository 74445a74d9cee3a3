/*
 * A named setting held as a string and mirrored in PlayerPrefs under its name. Each constructor
 * turns a typed default into text and then loads the stored value, falling back to that default.
 * The typed getters parse the text on every read, and each setter writes PlayerPrefs and then
 * raises OnChanged.
 */
using System.Globalization;
using UnityEngine;

namespace Battle_Royale
{
    public delegate void VarHandler();

    public class SettingVar
    {
        /// <summary>
        /// The empty default delegate lets OnChanged() be invoked even when nothing has subscribed.
        /// </summary>
        public event VarHandler OnChanged = delegate { };

        private string def, val;

        public SettingVar(string name, string value)
        {
            Name = name;
            def = value;

            this.val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, bool value)
        {
            Name = name;
            // Bools are stored as "1" or "0" and read back through Int. Any non-zero integer reads
            // as true, and text that is not an integer reads as false.
            def = value ? "1" : "0";

            this.val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, int value)
        {
            Name = name;
            def = value.ToString();

            this.val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, float value)
        {
            Name = name;
            // Written and read with a dot decimal whatever the device's culture, like the string defaults.
            def = value.ToString(CultureInfo.InvariantCulture);

            this.val = PlayerPrefs.GetString(Name, def);
        }

        public string Name
        {
            get;
            private set;
        }

        public string Str
        {
            get
            {
                return val;
            }
        }

        public bool Bool
        {
            get
            {
                return Int != 0;
            }
        }

        public int Int
        {
            get
            {
                int iVal = 0;
                // Text that is not a whole number gives 0. For example, the "0.3" sensitivity
                // default reads as Int 0, while its Float is 0.3.
                if (int.TryParse(val, out iVal))
                {
                    return iVal;
                }
                return 0;
            }
        }

        public float Float
        {
            get
            {
                float fVal = 0f;
                // The invariant culture means "1.0" parses as 1 on every device. Unparseable text
                // gives 0.
                if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out fVal))
                {
                    return fVal;
                }
                return 0f;
            }
        }

        public void Reset()
        {
            // The default is written back to PlayerPrefs and OnChanged fires, just like an
            // explicit set.
            val = def;
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetStr(string _val)
        {
            val = _val;
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetBool(bool _val)
        {
            val = _val ? "1" : "0";
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetInt(int _val)
        {
            val = _val.ToString();
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetFloat(float _val)
        {
            val = _val.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }
    }
}

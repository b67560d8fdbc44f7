/*
 * Parses command-line tokens held in one array and records, in a parallel bool array, which tokens
 * have been consumed, so leftovers can be reported once parsing is done. Names are matched
 * case-insensitively, and a value is always the token right after the first matching name; reading
 * it marks both tokens used. The SetValue methods build on these getters to pass a parsed value
 * into a caller-supplied setter, either every time (create) or only when the name is present
 * (update). Tokens are marked only by lookups and MarkUsed, so GetUnused and HasUnused are
 * meaningful only after all lookups have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.CloudSync.Cmd
{
    class CmdArguments
    {
        private readonly string[] cmdArgs;
        /// <summary>
        /// Same length as cmdArgs; entry i turns true once token i has been matched as a name or
        /// read as a value, and nothing ever resets it.
        /// </summary>
        private readonly bool[] cmdUsed;

        public CmdArguments()
        {
            // The runtime puts the program name at element 0 of this array, which is why that slot
            // is marked below.
            this.cmdArgs = Environment.GetCommandLineArgs();
            this.cmdUsed = new bool[this.cmdArgs.Length];
            this.cmdUsed[0] = true; // First argument is always the App name -> always used, don't allow warning
        }

        public CmdArguments(IEnumerable<string> args, bool includesFileName)
        {
            this.cmdArgs = args.ToArray();
            this.cmdUsed = new bool[this.cmdArgs.Length];
            // With includesFileName set, args must hold at least one element, or the marking below
            // indexes past the end.
            if (includesFileName)
            {
                this.cmdUsed[0] = true; // First argument is always the App name -> always used, don't allow warning
            }
        }

        #region ARGUMENT CHECK

        public string[] Arguments => this.cmdArgs;

        public void MarkUsed(int idx)
        {
            this.cmdUsed[idx] = true;
        }

        public bool HasArgument(string name)
        {
            // Unlike the getters, this uses invariant culture. Only the first match is marked, and
            // never the token after it, so for ["app","-v","-v"] the second "-v" stays unused.
            var idx = Array.FindIndex(this.cmdArgs, (string x) => string.Equals(x, name, StringComparison.InvariantCultureIgnoreCase));

            if (idx >= 0)
            {
                this.cmdUsed[idx] = true;
            }

            return idx >= 0;
        }

        public bool HasAnyArgument(params string[] names)
        {
            // Names are tried in the order given, and the method returns on the first hit, so
            // later names stay unmarked even when they are present.
            foreach (var name in names)
            {
                var idx = Array.FindIndex(this.cmdArgs, (string x) => string.Equals(x, name, StringComparison.InvariantCultureIgnoreCase));

                if (idx >= 0)
                {
                    this.cmdUsed[idx] = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks only the matching token, not a following value; -1 means the name is absent and
        /// nothing was marked.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < this.cmdArgs.Length; i++)
            {
                if (string.Equals(this.cmdArgs[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.cmdUsed[i] = true; // mark as used because we found it in the list of args
                    return i;
                }
            }

            return -1;
        }

        public List<string> GetUnusedList()
        {
            List<string> unused = new List<string>();

            for (int i = 0; i < this.cmdUsed.Length; i++)
            {
                if (!this.cmdUsed[i])
                {
                    unused.Add(this.cmdArgs[i]);
                }
            }

            return unused;
        }

        /// <summary>
        /// Same scan as GetUnusedList, joined with commas; returns an empty string when everything
        /// was used.
        /// </summary>
        public string GetUnused()
        {
            var unused = new List<string>();

            for (int i = 0; i < this.cmdUsed.Length; i++)
            {
                if (!this.cmdUsed[i])
                {
                    unused.Add(this.cmdArgs[i]);
                }
            }

            return string.Join(",", unused);
        }

        public bool HasUnused => this.cmdUsed.Contains(false);

        #endregion ARGUMENT CHECK

        #region GET VALUES

        public string GetArgumentMustStr(string name)
        {
            // The bound Length - 1 skips the last token, since a name there has no value after it.
            // For ["app","--port"] only index 0 is checked, so "--port" counts as absent and this
            // throws.
            for (int i = 0; i < this.cmdArgs.Length - 1; i++)
            {
                if (string.Equals(this.cmdArgs[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.cmdUsed[i] = true;
                    this.cmdUsed[i + 1] = true;

                    // The next token is returned as is, even if it looks like another option name.
                    return this.cmdArgs[i + 1];
                }
            }

            throw new ArgumentException("The argument " + name + " was not supplied!", name);
        }

        public int GetArgumentMustInt(string name)
        {
            string valStr = GetArgumentMustStr(name);
            return ConvertNumber(name, valStr);
        }

        private static int ConvertNumber(string key, string value)
        {
            int valueInt;
            // Int32.TryParse here uses the current culture: "12" gives 12, while "1.5" or an empty
            // value throws.
            if (!Int32.TryParse(value, out valueInt))
            {
                throw new ArgumentException($"The parameter {key} must be a number (found: {value}).", value);
            }
            return valueInt;
        }

        /// <summary>
        /// When the name is present, any exception from conversion is rethrown as an
        /// ArgumentException wrapping it. When it is absent, conversion gets null and must supply
        /// its own default, and exceptions from that call are not wrapped.
        /// </summary>
        public T GetArgumentAndConvert<T>(string name, Func<string, T> conversion)
        {
            for (int i = 0; i < this.cmdArgs.Length - 1; i++)
            {
                if (string.Equals(this.cmdArgs[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.cmdUsed[i] = true;
                    this.cmdUsed[i + 1] = true;
                    var value = this.cmdArgs[i + 1];
                    try
                    {
                        return conversion(value);
                    }
                    catch(Exception ex)
                    {
                        throw new ArgumentException($"The parameter {name} could not be converted (found: '{value}').", ex);
                    }
                }
            }

            return conversion(null);
        }

        /// <summary>
        /// Returns defaultValue both when the name is missing and when it is the last token.
        /// </summary>
        public string GetArgumentStr(string name, string defaultValue)
        {
            for (int i = 0; i < this.cmdArgs.Length - 1; i++)
            {
                if (string.Equals(this.cmdArgs[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.cmdUsed[i] = true;
                    this.cmdUsed[i + 1] = true;
                    return this.cmdArgs[i + 1];
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// A value that is present but not numeric throws rather than falling back to defaultValue.
        /// </summary>
        public int GetArgumentInt(string name, int defaultValue)
        {
            for (int i = 0; i < this.cmdArgs.Length - 1; i++)
            {
                if (string.Equals(this.cmdArgs[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.cmdUsed[i] = true;
                    this.cmdUsed[i + 1] = true;
                    return ConvertNumber(name, this.cmdArgs[i + 1]);
                }
            }

            return defaultValue;
        }

        #endregion GET VALUES

        #region SET VALUES

        /// <summary>
        /// Returns the value passed to the setter, or defaultValue in update mode when the name is
        /// absent, without calling the setter.
        /// </summary>
        public bool SetValueBln(string name, Action<bool> setter, bool defaultValue, bool forUpdate)
        {
            bool Convert(string value)
            {
                if(bool.TryParse(value, out bool valueBln))
                {
                    return valueBln;
                }
                else
                {
                    throw new ArgumentException("The argument '" + name + "' is not a valid boolean (found: " + value);
                }
            }

            bool newValue = defaultValue;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                // HasArgument marks the name even if the value then fails to parse. If the name is
                // the last token, GetArgumentStr yields null and Convert throws.
                if (this.HasArgument(name))
                {
                    newValue = Convert(GetArgumentStr(name, null));
                    setter(newValue);
                }
            }
            else
            { // New => set to default if not provided!
                // The default is formatted with invariant culture as "True" or "False", which
                // bool.TryParse reads back, so a missing name gives defaultValue.
                newValue = Convert(GetArgumentStr(name, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                setter(newValue);
            }
            return newValue;
        }
        /// <summary>
        /// Without a default, create mode requires the argument. In update mode an absent name
        /// returns false and the setter is not called.
        /// </summary>
        public bool SetValueBln(string name, Action<bool> setter, bool forUpdate)
        {
            bool Convert(string value)
            {
                if (bool.TryParse(value, out bool valueBln))
                {
                    return valueBln;
                }
                else
                {
                    throw new ArgumentException($"The parameter {name} must be a boolean (found: {value}).", value);
                }
            }

            bool newValue = false;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                if (this.HasArgument(name))
                {
                    newValue = Convert(GetArgumentStr(name, null));
                    setter(newValue);
                }
            }
            else
            {
                newValue = Convert(GetArgumentMustStr(name));
                setter(newValue);
            }
            return newValue;
        }

        /// <summary>
        /// In update mode an absent name returns null. A name given as the last token passes
        /// defaultValue to the setter instead of throwing.
        /// </summary>
        public string SetValueStr(string name, Action<string> setter, string defaultValue, bool forUpdate)
        {
            string newValue = null;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                if (this.HasArgument(name))
                {
                    newValue = GetArgumentStr(name, defaultValue);
                    setter(newValue);
                }
            }
            else
            { // New => set to default if not provided!
                newValue = GetArgumentStr(name, defaultValue);
                setter(newValue);
            }
            return newValue;
        }
        /// <summary>
        /// Both modes read through GetArgumentMustStr, so a name given as the last token throws
        /// here, even in update mode.
        /// </summary>
        public string SetValueStr(string name, Action<string> setter, bool forUpdate)
        {
            string newValue = null;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                if (this.HasArgument(name))
                {
                    newValue = GetArgumentMustStr(name); // forUpdate => no default value!
                    setter(newValue);
                }
            }
            else
            {
                newValue = GetArgumentMustStr(name);
                setter(newValue);
            }
            return newValue;
        }

        /// <summary>
        /// In update mode an absent name returns 0, not defaultValue, and the setter is not called.
        /// </summary>
        public int SetValueInt(string name, Action<int> setter, int defaultValue, bool forUpdate)
        {
            int newValue = 0;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                if (this.HasArgument(name))
                {
                    newValue = GetArgumentInt(name, defaultValue);
                    setter(newValue);
                }
            }
            else
            { // New => set to default if not provided!
                newValue = GetArgumentInt(name, defaultValue);
                setter(newValue);
            }
            return newValue;
        }
        /// <summary>
        /// In create mode a missing or non-numeric value throws. In update mode that happens only
        /// when the name is present.
        /// </summary>
        public int SetValueInt(string name, Action<int> setter, bool forUpdate)
        {
            int newValue = 0;
            if (forUpdate)
            {   // In case of UPDATE -> Only set value when argument was set!
                if (this.HasArgument(name))
                {
                    newValue = GetArgumentMustInt(name); // forUpdate => no default value!
                    setter(newValue);
                }
            }
            else
            {
                newValue = GetArgumentMustInt(name);
                setter(newValue);
            }
            return newValue;
        }
        #endregion SET VALUES
    }
}

using System;

namespace Nornenia
{
    /// <summary>
    /// A message given by a resource key and its arguments. The text is looked up when it is read
    /// (<see cref="Get"/>), so it follows the reader's culture.
    /// </summary>
    [Serializable]
    public class LangString
    {
        private readonly string key;
        private readonly object[] args;

        /// <summary>"n/a": shown where a value is missing.</summary>
        public static readonly LangString NA = new LangString("n/a", new object[0]);

        protected LangString(string key, object[] args)
        {
            this.key = key ?? string.Empty;
            this.args = args ?? new object[0];
        }

        /// <summary>Creates a text from a resource key of this assembly and its format arguments.</summary>
        public static LangString CreateOwnRes(string key, params object[] args)
        {
            return new LangString(key, args);
        }

        public string Key => key;

        public object GetArg(int index) => args[index];

        /// <summary>
        /// The resource text for the key, formatted with the arguments. Without a resource of that
        /// name the key itself is the format when it holds placeholders; else the arguments follow it.
        /// </summary>
        public string Get()
        {
            return NorneniaException.FormatResource(null, key, args);
        }

        public override string ToString() => Get();
    }
}

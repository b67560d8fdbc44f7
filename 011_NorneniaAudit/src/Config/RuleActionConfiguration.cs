using System;
using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Configuration for an the actions instance of a rule
    /// </summary>

    //  We cannot make this abstract, becuase the classes that derive from it need to be ConfigurationSections themselves
    //  and ConfigurationSection certainly cannot be abstract.
    public class RuleActionConfiguration : ConfigurationSection
    {
        /// <summary>
        /// The rule action described by this configuration
        /// </summary>
        protected Nornenia.Audit.Rules.IRuleAction _ruleAction;

        /// <summary>
        /// Constructor
        /// </summary>
        public RuleActionConfiguration()
            : base()
        {
        }

        /// <summary>
        /// The name of the action. Not really used at this point
        /// </summary>
        [ConfigurationProperty("name", IsRequired = false)]
        public string Name
        {
            get
            {
                return this["name"] as string;
            }
            private set
            {
                this.SetPropertyValue(new ConfigurationProperty("name", typeof(string)), value, true);
            }
        }

        /// <summary>
        /// The type name of the action derived from IRuleAction
        /// </summary>
        /// <remarks>
        /// If a value is set without a period, then we assume that the Nornenia.Audit namespace needs to be prefixed
        /// </remarks>
        [ConfigurationProperty("type", IsRequired = true)]
        public string TypeName
        {
            get
            {
                var s = this["type"] as string;
                // Throws a NullReferenceException if the type attribute is missing, since s is
                // then null.
                if (s.IndexOf('.') == -1)
                {
                    // A bare name such as "Foo" becomes "Nornenia.Audit.Foo"; any dotted name is used
                    // unchanged.
                    s = "Nornenia.Audit." + s;
                }
                return s;
            }
            private set
            {
                this.SetPropertyValue(new ConfigurationProperty("type", typeof(string)), value, true);
            }
        }

        /// <summary>
        /// The name/value parameters passed to the target IRuleAction
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public NameValueConfigurationCollection Parameters
        {
            get
            {
                return this[""] as NameValueConfigurationCollection;
            }
        }

        /// <summary>
        /// Overidden to validate the instance after deserialisation
        /// </summary>
        protected override void PostDeserialize()
        {
            base.PostDeserialize();

            if (string.IsNullOrEmpty(this.Name))
            {
                // A missing name is replaced with a new GUID, so every action has a unique key in
                // the BasicMap collection.
                this.Name = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Gets the rule action
        /// </summary>
        /// <returns>The IRuleAction described by this configuration</returns>
        public Nornenia.Audit.Rules.IRuleAction RuleAction
        {
            get
            {
                // The action is created once, on first read, and the same instance is returned
                // from then on.
                if (_ruleAction == null)
                {
                    _ruleAction = instantiateRuleAction();
                }
                return _ruleAction;
            }
        }

        private Nornenia.Audit.Rules.IRuleAction instantiateRuleAction()
        {
            if (string.IsNullOrEmpty(this.TypeName))
            {
                throw new ArgumentNullException("TypeName is null");
            }
            // Type.GetType without an assembly qualified name looks only in the calling assembly
            // and mscorlib, and returns null if the type is not found.
            Type classType = Type.GetType(this.TypeName);
            if (classType == null)
            {
                throw new ArgumentException("Cannot create an instance of the requested Type: " + this.TypeName);
            }

            // Needs a public parameterless constructor. The cast on the next line throws
            // InvalidCastException if the type does not implement IRuleAction.
            var o = Activator.CreateInstance(classType);
            return (Nornenia.Audit.Rules.IRuleAction)o;
        }
    }
}

using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Provides <see cref="CommandArgumentFlag" /> constants
    /// and helper methods to work with the command action's
    /// <paramref name="argument"/> values<br/><br/>
    /// 
    /// Command action's argument values should be not null, simple
    /// value types or value compounds. This value can be build by
    /// the <see cref="Build(object[])" /> method using well known
    /// <see cref="CommandArgumentFlag">flag</see> constants,
    /// additional custom flags, and any additional property
    /// that the command action uses<br/><br/>
    /// 
    /// To implement support for some flag (from the well known set
    /// of flags, as in <see cref="CommandArguments" />, or your
    /// custom flags) in the command processor, use the command
    /// action's argument value (which was build by the
    /// <see cref="Build(object[])" /> method) extension methods.
    /// <see cref="HasArgument" /> is a such way
    /// </summary>
    public static class CommandArguments
    {
        /// <summary>
        /// An argument of the <see cref="Commands.Print" />
        /// command flag: allows to print selected items in
        /// one file or multiple ones
        /// </summary>
        public const string MultipleElements = "MultipleElements";

        /// <summary>
        /// Build command action's <paramref name="commandArgument"/>
        /// value from the <paramref name="commandArgumentFlags"/>
        /// </summary>
        /// <param name="commandArgumentFlags">
        /// Command action's argument value.
        /// Command action's argument value should be not null,
        /// simple value types or value compounds. This value can
        /// be build by the <see cref="Build(object[])" /> method
        /// using well known <see cref="CommandArgumentFlag">flag</see>
        /// constants, additional custom flags, and any additional
        /// property that the command action uses
        /// </param>
        /// <returns>
        /// Command action's argument value. Command action's argument
        /// value should be not null, simple value types or value
        /// compounds. This value can be build by the
        /// <see cref="Build(object[])" /> method using well known
        /// <see cref="CommandArgumentFlag">flag</see> constants,
        /// additional custom flags, and any additional property
        /// that the command action uses
        /// </returns>
        public static object Build(params object[] commandArgumentFlags) => commandArgumentFlags;

        /// <summary>
        /// Tell if the command action's <paramref name="commandArgument"/>
        /// value has the optional argument <paramref name="commandArgumentFlag"/>
        /// </summary>
        /// <param name="commandArgument">
        /// Command action's argument value.
        /// Command action's argument value should be not null,
        /// simple value types or value compounds. This value can
        /// be build by the <see cref="Build(object[])" /> method
        /// using well known <see cref="CommandArgumentFlag">flag</see>
        /// constants, additional custom flags, and any additional
        /// property that the command action uses
        /// </param>
        /// <param name="commandArgumentFlag">
        /// Command action's optional argument flag. Optional argument
        /// flag ma have not non-null, but it can be simple value
        /// type. Use <see cref="Build(object[])"/> method to
        /// combine
        /// </param>
        /// <returns>
        /// True if the <paramref name="commandArgument"/> has the
        /// <paramref name="commandArgumentFlag"/> <emphasis>and
        /// false otherwise</emphasis>
        /// </returns>
        public static bool HasArgument(this object commandArgument, string commandArgumentFlag)
            => commandArgument is object[] flags && flags.Any(flag => flag is string f && string.Equals(f, commandArgumentFlag));
    }
}

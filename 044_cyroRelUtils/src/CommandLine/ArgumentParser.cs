/*
 * Finds a named option in a command line and converts its value to a requested type. The
 * constructor joins the arguments into one space-separated string. Locate searches that string
 * with the spec's separators and name, first for a name followed by a value, then for a bare flag.
 * If neither is found, it reads an environment variable or returns the default. Flags become a
 * "true"-like value through ReturnTrue, and all other values are converted by ParseValue.
 */
#nullable enable
using System;
using System.Globalization;
using System.Linq;

namespace cyroRel.Utils.CommandLine;

public class ArgumentParser
{
	public string[] Args { get; }
	public string ArgString { get; }

	public ArgumentSpecs Specs { get; }

	public ArgumentParser(string[] args, params IArgumentSpec[] specs)
	{
		Specs = new ArgumentSpecs(specs);
		// A null array becomes empty, and null entries are dropped, so the string is never null.
		Args = args?.Where(a => a != null).ToArray() ?? Array.Empty<string>();
		ArgString = string.Join(" ", Args);
	}

	public T Locate<T>(string specName)
	{
		return Locate<T>(Specs.ByName(specName));
	}

	public T Locate<T>(IArgumentSpec spec)
	{
		if (spec == null) throw new ArgumentNullException(nameof(spec));

		// Wraps the string in the first argument separator at both ends, so the first and last
		// options match the same patterns as options in the middle.
		var argString = ArgString.StartsWith(spec.ArgumentSeparators.First(), spec.Comparison)
							? ArgString
							: spec.ArgumentSeparators.First() + ArgString;
		argString = ArgString.EndsWith(spec.ArgumentSeparators.First(), spec.Comparison)
						? argString
						: argString + spec.ArgumentSeparators.First();
		var hasValue = false;
		string? value = null;

		// first, find ArgumentSeparator-name-ValueSeparator, eg. "/name:Value" with defaults
		foreach (var startSep in spec.ArgumentSeparators)
		{
			foreach (var valueSep in spec.ValueSeparators)
			{
				// For example, with argument separator "/" and value separator ":", this looks for
				// "/out:".
				var exactTerm = startSep + spec.Name + valueSep;
				var exactIndex = argString.IndexOf(exactTerm, spec.Comparison);
				if (exactIndex >= 0)
				{
					// The value is everything after the match, including any later options; it is
					// cut down further below.
					value = argString.Substring(exactIndex + exactTerm.Length);
					hasValue = value.Length > 0;
					break;
				}
			}

			if (value != null) break;
		}

		// second, find ArgumentSeparator-name-ArgumentSeparator, eg. "/name /name2" with defaults
		if (value == null)
		{
			foreach (var startSep in spec.ArgumentSeparators)
			{
				foreach (var endSep in spec.ArgumentSeparators)
				{
					// This second pass only runs when no name-plus-value form was found, and it
					// matches a bare flag such as "/v/".
					var noValueTerm = startSep + spec.Name + endSep;
					var noValueIndex = argString.IndexOf(noValueTerm, spec.Comparison);
					if (noValueIndex >= 0)
					{
						value = argString.Substring(noValueIndex + noValueTerm.Length);
						hasValue = false;
						break;
					}
				}

				if (value != null) break;
			}
		}

		if (value == null)
		{
			if (spec.ReadFromEnvironment)
			{
				// no command line value given at all, try find it in environment variables
				return ParseValue<T>
					(Environment.GetEnvironmentVariable(spec.Name), () => $"Reading environment variable {spec.Name}: ");
			}

			// no command line value given at all
			return default!;
		}

		// A value that begins with a separator, as in "/out: /v", means no value was given, so the
		// option is read as a flag.
		foreach (var argSep in spec.ArgumentSeparators)
		{
			if (value.StartsWith(argSep, spec.Comparison))
			{
				hasValue = false;
				break;
			}
		}

		if (!hasValue) return ReturnTrue<T>(spec);

		var terminators = new System.Collections.Generic.List<int>();
		foreach (var argSep in spec.ArgumentSeparators)
		{
			var termIndex = value.IndexOf(argSep, spec.Comparison);
			if (termIndex >= 0) terminators.Add(termIndex);
		}

		if (terminators.Any())
		{
			// The value ends at the earliest separator. With separators "/" and " ", the string
			// "/out:a.txt /v/" gives "a.txt /v/", and the earliest stop is the space at 5, so the
			// result is "a.txt".
			var substr = value.Substring(0, terminators.Min());
			return ParseValue<T>(substr, () => $"Parsing command line argument {spec.Name}: ");
		}

		return ParseValue<T>(value, () => $"Parsing command line argument {spec.Name}: ");
	}

	private T ReturnTrue<T>(IArgumentSpec spec)
	{
		// Tries an empty string, then 1, then true, and uses the first that converts. A string
		// gets "", an int gets 1, and a bool gets true through 1.
		var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		try
		{
			return (T)Convert.ChangeType(string.Empty, type, CultureInfo.InvariantCulture);
		}
		catch
		{
			try
			{
				return (T)Convert.ChangeType(1, type, CultureInfo.InvariantCulture);
			}
			catch
			{
				try
				{
					return (T)Convert.ChangeType(true, type, CultureInfo.InvariantCulture);
				}
				catch (Exception e)
				{
					throw new Exception(
						$"Argument {spec.Name}: Cannot return 'true' for {typeof(T)}",
						e
					);
				}
			}
		}
	}

	private T ParseValue<T>(string? value, Func<string> message)
	{
		// A null or empty value, such as an unset environment variable, gives true for bool and
		// bool?, and null for other nullable types.
		if (string.IsNullOrEmpty(value))
		{
			if (typeof(bool) == typeof(T))
			{
				return (T)Convert.ChangeType(true, typeof(bool), CultureInfo.CurrentCulture);
			}

			var underlyingType = Nullable.GetUnderlyingType(typeof(T));
			if (underlyingType == typeof(bool))
			{
				return (T)Convert.ChangeType(true, typeof(bool), CultureInfo.CurrentCulture);
			}

			if (underlyingType != null)
			{
				return default!; // nullable
			}
		}

		try
		{
			var returnValue = value == null
								  ? default!
								  : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.CurrentCulture);
			return returnValue;
		}
		catch (Exception e)
		{
			throw new Exception(
				$"{message()}Error converting value {value.FormatValue()} into {typeof(T)}",
				e
			);
		}
	}
}

/*
 * Reads and writes Windows registry keys and values, where a RegistryPath supplies the hive and
 * sub-path and a RegistryView selects the view, on top of Microsoft.Win32.RegistryKey. Readers
 * open the base key and then the sub-key read-only, and fetch the raw value and its kind. They
 * hand both to a small converter that returns a success flag and a typed result, and ConvertResult
 * then coerces that result to the caller's type. Writers open the sub-key writable and pass it to
 * a delegate that sets or deletes one value while the key is still open. Most failures are logged
 * as warnings and come back as null or default; the Task-returning members run synchronously and
 * wrap their result with Task.FromResult.
 */
using System;
using System.Linq;
using cyroRel.Utils;
using Microsoft.Win32;
using Serilog;
using System.Management;
using System.Threading.Tasks;

namespace cyroRel.Registry.Win32
{
    public sealed partial class RegistryUtil : IRegistryUtilAsync, IRegistryUtilSetterAsync, IRegistryUtil, IIRegistryUtilInternal
    {
        /// <summary>
        /// The Obsolete attribute is set as an error, so direct calls to this member do not
        /// compile; the body does its work synchronously and returns a completed task.
        /// </summary>
        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<string[]> GetKeyNamesAsync(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default)
        {
            // A null path gives a completed task holding null rather than an exception.
            if (registryPath == null)
                return Task.FromResult<string[]>(null);

            try
            {
                // The base key and the sub-key are both disposed when the try block ends, after
                // the names have been read.
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
                using var key = local.OpenSubKey(registryPath.Path, false);
                // A missing sub-key yields null through the null-conditional operator, and no
                // warning is logged for it.
                return Task.FromResult(key?.GetSubKeyNames());
            }
            catch (Exception ex)
            {
                // Failures while opening, such as missing access rights, are logged with the
                // hive's regedit name and the path, and become a null result.
                log.WithWarning("Error reading [{Hive}\\\\{Path:l}] from registry view {View}.")
                    .Args(registryPath.Hive.ToRegEditName(false), registryPath, registryView)
                    .Exception(ex).Log();
                return Task.FromResult<string[]>(null);
            }
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<string[]> GetValueNamesAsync(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default)
        {
            if (registryPath == null)
                return Task.FromResult<string[]>(null);

            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
                using var key = local.OpenSubKey(registryPath.Path, false);
                // Same flow as GetKeyNamesAsync, but it returns the names of the key's values
                // instead of its sub-keys.
                return Task.FromResult(key?.GetValueNames());
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading [{Hive}\\\\{Path:l}] from registry view {View}.")
                    .Args(registryPath.Hive.ToRegEditName(false), registryPath, registryView)
                    .Exception(ex).Log();
                return Task.FromResult<string[]>(null);
            }
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<object> GetValueAsync(ILogger log, RegistryPath registryPath, RegistryValueKind type = RegistryValueKind.String, string valueName = "", RegistryView registryView = RegistryView.Default)
        {
            // Reuses the static GetValue dispatcher, so the requested kind decides which
            // converters are tried; the default String request with an empty name reads the key's
            // default value.
            return GetValueFromRegistryAsync<object>(log, registryPath, valueName, registryView.ToWin32(), value => GetValue(type, value));
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<string> GetStringValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistryAsync<string>(log, registryPath, valueName, registryView.ToWin32(), GetStringValue);
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<string[]> GetStringValuesAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistryAsync<string[]>(log, registryPath, valueName, registryView.ToWin32(), GetStringArrayValue);
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<int?> GetDwordValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistryAsync<int?>(log, registryPath, valueName, registryView.ToWin32(), GetInt32Value);
        }

        /// <summary>
        /// This is the only Task-returning reader here without an Obsolete attribute, so it can be
        /// called directly; it reads only QWORD values.
        /// </summary>
        public Task<long?> GetQwordValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistryAsync<long?>(log, registryPath, valueName, registryView.ToWin32(), GetInt64Value);
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<byte[]> GetBinaryValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistryAsync<byte[]>(log, registryPath, valueName, registryView.ToWin32(), GetBinaryValue);
        }

        /// <summary>
        /// Task-returning twin of GetValueFromRegistry. It adds a null-path guard and formats the
        /// raw value for the mismatch warning, and it wraps every outcome in Task.FromResult.
        /// </summary>
        private Task<T> GetValueFromRegistryAsync<T>(ILogger log, RegistryPath registryPath, string valueName, Microsoft.Win32.RegistryView registryView, Func<(RegistryValueKind ResultValueKind, object test), (bool Success, T Result)> converter)
        {
            if (registryPath == null)
                return Task.FromResult(default(T));

            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView);
                using var key = local.OpenSubKey(registryPath.Path, false);

                if (key == null)
                {
                    log.WithWarning("Error reading key [{Path:l}] from registry view {View}: Key not found.")
                       .Args(registryPath.GetRegEditPath(true), registryView)
                       .Log();
                    return Task.FromResult(default(T));
                }

                // Passing null as the fallback lets a missing value be told apart from a stored
                // one, and an empty valueName addresses the key's default value.
                var rawValue = key.GetValue(valueName, null);
                if (rawValue == null)
                {
                    // A missing default value (empty name) returns default silently; only a named
                    // value that is missing gets a warning.
                    if (!string.IsNullOrEmpty(valueName))
                    {
                        log.WithWarning("Error reading value [{Path}]@{ValueName:l} from registry view {View}: Value not found or not set.")
                            .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                            .Log();
                    }
                    return Task.FromResult(default(T));
                }

                // FromWin32 maps the Win32 kind to this library's RegistryValueKind, which is what
                // the converters switch on.
                var valueKind = key.GetValueKind(valueName).FromWin32();
                var (success, value) = converter.Invoke((valueKind, rawValue));
                // On success ConvertResult still runs, for example to turn a boxed int into the
                // int? that T requires.
                if (success)
                    return Task.FromResult(ConvertResult<T>((success, value)));

                // The converter rejected the stored kind, for example a DWORD read through
                // GetStringValue; the warning records the formatted raw value and its actual kind.
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}: Value {Value} is not a string but of type {ValueKind}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView, rawValue.FormatValue(), valueKind)
                    .Log();

                return Task.FromResult(default(T));
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                    .Exception(ex)
                    .Log();
                return Task.FromResult(default(T));
            }
        }

        /// <summary>
        /// Coerces a converter result to T. Example: T is long? and Result is a boxed long.
        /// GetType() reports Int64, not Nullable&lt;Int64&gt;, so the exact-type check fails. The
        /// underlying type is then Int64, ChangeType returns a long, and the cast to long?
        /// succeeds. Any exception thrown here surfaces inside the callers' try blocks, where it is
        /// logged.
        /// </summary>
        private static T ConvertResult<T>((bool Success, object Result) result)
        {
            // When T is object, everything passes through unchanged, including null, so mixed
            // string, array, int or byte results from GetValue survive.
            if (typeof(object) == typeof(T)) // Any
                return (T)result.Result;

            // Converters report success with null when the raw value is null, and that case
            // becomes default(T).
            if (result.Result == null)
                return default(T);

            if (result.Result.GetType() == typeof(T))
                return (T)result.Result;

            Type? underlyingType = Nullable.GetUnderlyingType(typeof(T));
            if (underlyingType is not null && result.Result is not null)
                return (T)Convert.ChangeType(result.Result, underlyingType);

            // For other targets, Convert.ChangeType needs a conversion between the two types and
            // throws when none exists.
            return (T)Convert.ChangeType(result.Result, typeof(T));
        }

        /// <summary>
        /// Writes one value and returns what the registry then holds under that name; the sub-key
        /// must already exist, because SetOrDeleteValueAsync does not create it.
        /// </summary>
        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task<object> SetValueAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value)
        {
            if (registryPath == null)
                return Task.FromResult<object>(null);

            // SetOrDeleteValueAsync runs synchronously, so its exceptions are thrown before any
            // task exists and are caught right here.
            try
            {
                return SetOrDeleteValueAsync(
                    log,
                    registryView,
                    registryPath,
                    key =>
                    {
                        // The kind is converted to the Win32 enum, and reading the value back
                        // returns the form the registry stored.
                        key.SetValue(valueName, value, valueKind.ToWin32());
                        return Task.FromResult(key.GetValue(valueName));
                    });
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading value [{Path:l}]@{ValueName} from registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                    .Exception(ex)
                    .Log();
                return Task.FromResult<object>(null);
            }
        }

        [Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
        public Task DeleteValueAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName)
        {
            // A completed Task<object> also serves as the non-generic Task this method returns.
            if (registryPath == null)
                return Task.FromResult<object>(null);

            try
            {
                return SetOrDeleteValueAsync(
                    log,
                    registryView,
                    registryPath,
                    key =>
                    {
                        // Microsoft.Win32.RegistryKey.DeleteValue(string) throws when the value
                        // does not exist; that exception reaches the catch below.
                        key.DeleteValue(valueName);
                        return Task.FromResult<object>(null);
                    });
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                    .Exception(ex)
                    .Log();
                return Task.FromResult<object>(null);
            }
        }

        /// <summary>
        /// The key is disposed as soon as this method returns, so the delegate must finish its
        /// registry work before handing back its task; both callers do so with Task.FromResult.
        /// </summary>
        private static Task<object> SetOrDeleteValueAsync(
            ILogger log, RegistryView registryView, RegistryPath registryPath,
            Func<Microsoft.Win32.RegistryKey, Task<object>> setOrDelete)
        {
            using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
            using var key = local.OpenSubKey(registryPath.Path, true);

            // A missing key is not created; the method logs a warning and returns a completed task
            // holding null.
            if (key == null)
            {
                log.WithWarning("Error reading key [{Path:l}] from registry view {View}: Key not found.")
                   .Args(registryPath.GetRegEditPath(true), registryView)
                   .Log();
                return Task.FromResult<object>(null);
            }

            return setOrDelete(key);
        }

        /// <summary>
        /// Forwards to the RegistryPath-based overload after packing hive and path into a
        /// RegistryPath; direct calls do not compile because the attribute is an error.
        /// </summary>
        [Obsolete("Replaced by GetKeyNames(ILogger, RegistryPath, RegistryView). Will be removed 2023!", true)]
        public string[] GetKeyNames(ILogger log, string registryPath, RegistryHive registryHive, RegistryView registryView)
        {
            return GetKeyNames(log, new RegistryPath(registryHive, registryPath), registryView);
        }

        /// <summary>
        /// Same forwarding as the GetKeyNames overload above, aimed at GetValueNames.
        /// </summary>
        [Obsolete("Replaced by GetValueNames(ILogger, RegistryPath, RegistryView). Will be removed 2023!", true)]
        public string[] GetValueNames(ILogger log, string registryPath, RegistryHive registryHive, RegistryView registryView)
        {
            return GetValueNames(log, new RegistryPath(registryHive, registryPath), registryView);
        }

        /// <summary>
        /// Resolves registryPath relative to an already existing ancestor key. It only works when
        /// existingPath is given; without one it throws NotSupportedException.
        /// </summary>
        [Obsolete("WIP - use IRegistryKey from OpenBaseKey to update", true)]
        public RegistryPath GetOrCreateKey(ILogger log, RegistryView registryView, RegistryPath registryPath, bool createIfNotExists = true, RegistryPath existingPath = null)
        {
            if (registryPath == null)
                throw new ArgumentNullException(nameof(registryPath));

            if (existingPath != null)
            {
                // Both paths must share a hive, because the sub-path is opened relative to a key
                // in existingPath's hive.
                if (registryPath.Hive != existingPath.Hive)
                    throw new ArgumentException($"{nameof(existingPath)}={existingPath} must use the same hive than {nameof(registryPath)}={registryPath}", nameof(registryPath));

                // This uses the class's own OpenBaseKey, so local and key are IRegistryKey
                // wrappers rather than Win32 keys.
                using var local = OpenBaseKey(existingPath.Hive, registryView);
                using var key = local.OpenSubKey(existingPath.Path);
                // The exception message is the text that the logger's Log() call returns, so the
                // thrown text matches the logged warning.
                if (key == null)
                    throw new Exception(log
                        .WithWarning("Error opening key [key] in view [view]")
                        .Args(existingPath.GetRegEditPath(true), registryView)
                        .Log().Message);

                // The prefix test ignores case. With an existing path "Software\App" and a
                // registry path "SOFTWARE\App\Sub", the remainder is "\Sub", which is the
                // characters after the prefix's length.
                if (registryPath.Path.StartsWith(existingPath.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The remainder after the existing path is opened relative to the opened
                    // existing key; with createIfNotExists it is created when missing.
                    var split = registryPath.Path.Substring(existingPath.Path.Length);
                    // The sub-key is disposed at the end of this block; only its Name is used
                    // after it has been opened.
                    using var createdSubKey = createIfNotExists ? key.CreateSubKey(split) : key.OpenSubKey(split);
                    if (createdSubKey == null)
                        throw new Exception($"Failed to create sub key: {split} in {key}");

                    return new RegistryPath(createdSubKey.Name, RegistryHive.LocalMachine);
                }
                else
                    throw new ArgumentException($"{nameof(registryPath)}={registryPath} must be a sub-path of {nameof(existingPath)}={existingPath}", nameof(registryPath));
            }

            // Reached only when existingPath is null.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Marked obsolete only as a warning, so callers still compile. With throwOnErrors, a
        /// failure is logged and then rethrown wrapped; without it, the method returns null.
        /// </summary>
        [Obsolete("WIP - use IRegistryKey from OpenBaseKey to update")]
        public object SetValue(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value, bool throwOnErrors = false)
        {
            try
            {
                return SetOrDeleteValue(
                    log,
                    registryView,
                    registryPath,
                    key =>
                    {
                        // The key here is the IRegistryKey wrapper, so valueKind is passed as is,
                        // without ToWin32.
                        key.SetValue(valueName, value, valueKind);
                        return key.GetValue(valueName);
                    },
                    throwOnErrors);
            }
            catch (Exception ex)
            {
                // A null valueName is shown as "(Default)" in the warning.
                var result = log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}: {Message:l}")
                    .Args(registryPath.GetRegEditPath(true), valueName ?? "(Default)", registryView, ex.Message)
                    .Exception(ex)
                    .Log();

                // The new exception carries the logged message and keeps the original as its inner
                // exception.
                if (throwOnErrors)
                    throw new Exception(result.Message, ex);

                return null;
            }
        }

        [Obsolete("WIP - use IRegistryKey from OpenBaseKey to update")]
        public void DeleteValue(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName)
        {
            // A null path returns at once, without logging.
            if (registryPath == null)
                return;

            try
            {
                // throwOnErrors is false, so a missing key only logs a warning, and other failures
                // land in the catch below and are not rethrown.
                SetOrDeleteValue(
                    log,
                    registryView,
                    registryPath,
                    key =>
                    {
                        key.DeleteValue(valueName);
                        return null;
                    },
                    false);
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}: {Mesage:l}")
                    .Args(registryPath.GetRegEditPath(true), string.IsNullOrEmpty(valueName) ? "(Default)" : valueName, registryView, ex.Message)
                    .Exception(ex)
                    .Log();
            }

        }

        /// <summary>
        /// Synchronous counterpart of SetOrDeleteValueAsync, built on the IRegistryKey wrapper. The
        /// delegate runs while the writable key is open, and its return value passes straight back
        /// to the caller.
        /// </summary>
        private object SetOrDeleteValue(
            ILogger log, RegistryView registryView, RegistryPath registryPath,
            Func<IRegistryKey, object> setOrDelete,
            bool throwOnErrors)
        {
            using var local = OpenBaseKey(registryPath.Hive, registryView);
            using var key = local.OpenSubKey(registryPath.Path, true);

            if (key == null)
            {
                var result = log.WithWarning("Error reading key [{Path:l}] from registry view {View}: Key not found.")
                   .Args(registryPath.GetRegEditPath(true), registryView)
                   .Log();
                // Without throwOnErrors a missing key gives null, which matches what a successful
                // delete returns.
                if (throwOnErrors)
                    throw new Exception(result.Message);

                return null;
            }

            return setOrDelete(key);
        }

        /// <summary>
        /// Setting a value differently than IRegistryKey.SetValue
        /// </summary>
        object IIRegistryUtilInternal.SetValueInRegistry(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView, RegistryValueKind valueKind, object value)
        {
            // This explicit interface implementation can only be called through
            // IIRegistryUtilInternal; a null path returns null without logging.
            if (registryPath == null)
                return null;

            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
                // The sub-key is opened writable and never created, so a missing key only logs a
                // warning and returns null.
                using var key = local.OpenSubKey(registryPath.Path, true);
                if (key == null)
                {
                    log.WithWarning("Error reading key [{Path}] from registry view {View}: Key not found.")
                        .Args(registryPath.GetRegEditPath(true), registryView)
                        .Log();
                    return null;
                }

                // The value is written with the kind converted to Win32 and then read back, so the
                // caller gets the stored form.
                key.SetValue(valueName, value, valueKind.ToWin32());
                return key.GetValue(valueName);
            }
            catch (Exception ex)
            {
                // Any failure while opening or writing is logged with "(Default)" in place of a
                // null name, and null is returned.
                log.WithWarning("Error reading value [{Path}].{ValueName} from registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), valueName ?? "(Default)", registryView)
                    .Exception(ex)
                    .Log();
                return null;
            }
        }

        [Obsolete("Does not work reliable (anymore?). Will be removed 2024!")]
        public IRegistryChangeWatcher CreateWatcherForChanges(ILogger log, RegistryPath registryPath)
        {
            // Only constructs the watcher for the given path; anything the watcher does happens
            // inside RegistryChangeWatcher.
            return new RegistryChangeWatcher(log, registryPath);
        }

        public IRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            // The returned wrapper owns the opened Win32 base key; the callers in this class
            // dispose it with using.
            return New(Microsoft.Win32.RegistryKey.OpenBaseKey(hKey.ToWin32(), view.ToWin32()));
        }

        /// <summary>
        /// New always wraps the key it gets, while NewOrDefault maps a null key to a null wrapper.
        /// </summary>
        private static IRegistryKey New(Microsoft.Win32.RegistryKey registryKey) => new RegistryKey(registryKey);
        private static IRegistryKey NewOrDefault(Microsoft.Win32.RegistryKey registryKey) => registryKey != null ? new RegistryKey(registryKey) : (IRegistryKey)null;


        public string[] GetKeyNames(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default)
        {
            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
                using var key = local.OpenSubKey(registryPath.Path, false);
                // Unlike GetValueNames, this method logs a warning for a missing key before
                // returning null.
                if (key == null)
                {
                    log.WithWarning("Error reading key [{Path:l}] from registry view {View}: Key not found.")
                        .Args(registryPath.GetRegEditPath(true), registryView)
                        .Log();
                }

                return key?.GetSubKeyNames();
            }
            catch (Exception ex)
            {
                // Exceptions while opening or listing are logged with the hive's regedit name and
                // the path, and become null.
                log.WithWarning("Error reading [{Hive}\\{Path:l}] from registry view {View}.")
                    .Args(registryPath.Hive.ToRegEditName(false), registryPath, registryView)
                    .Exception(ex)
                    .Log();
                return null;
            }
        }

        public string[] GetValueNames(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default)
        {
            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView.ToWin32());
                using var key = local.OpenSubKey(registryPath.Path, false);
                // A missing key returns null without a warning, unlike GetKeyNames.
                return key?.GetValueNames();
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading [{Hive}\\{Path:l}] from registry view {View}.")
                    .Args(registryPath.Hive.ToRegEditName(false), registryPath, registryView)
                    .Exception(ex)
                    .Log();
                return null;
            }
        }

        public object GetValue(ILogger log, RegistryPath registryPath, RegistryValueKind type = RegistryValueKind.String, string valueName = "", RegistryView registryView = RegistryView.Default)
        {
            // The requested kind selects which converters GetValue tries, and the result stays an
            // object.
            return GetValueFromRegistry(log, registryPath, valueName, registryView.ToWin32(), value => GetValue(type, value));
        }

        /// <summary>
        /// Gets a value of the specified <para>type</para> (even if this isn't which it is) of an registry entry.
        /// </summary>
        private static (bool Success, object Result) GetValue(RegistryValueKind resultValueKind, (RegistryValueKind ResultValueKind, object test) e)
        {
            // Unknown or -1 accepts every kind, so the converters run in the order String,
            // MultiString, DWord, QWord, Binary and the first success wins. Example: a request for
            // Unknown on a stored DWORD 5 fails the string converter, then the array converter,
            // then GetInt32Value returns (true, 5).
            bool AnyOrType(RegistryValueKind expected) => resultValueKind == RegistryValueKind.Unknown || -1 == (int)resultValueKind || expected == resultValueKind;

            var result = (Success: false, Result: (object)null);

            // An ExpandString request is also served by the string converter, because that
            // converter accepts both String and ExpandString.
            if (AnyOrType(RegistryValueKind.String) || resultValueKind == RegistryValueKind.ExpandString)
            {
                var (success, value) = GetStringValue(e);
                result = (success, value);
            }

            // Each later converter runs only when every earlier one failed, which keeps the first
            // match.
            if (result.Success)
                return result;

            if (AnyOrType(RegistryValueKind.MultiString))
            {
                var (success, value) = GetStringArrayValue(e);
                result = (success, value);
            }

            if (result.Success)
                return result;

            if (AnyOrType(RegistryValueKind.DWord))
            {
                var (success, value) = GetInt32Value(e);
                result = (success, value);
            }

            if (result.Success)
                return result;

            if (AnyOrType(RegistryValueKind.QWord))
            {
                var (success, value) = GetInt64Value(e);
                result = (success, value);
            }

            if (result.Success)
                return result;

            if (AnyOrType(RegistryValueKind.Binary))
            {
                var (success, value) = GetBinaryValue(e);
                result = (success, value);
            }

            if (result.Success)
                return result;

            // No converter accepted the stored kind for the requested kind; the callers log this
            // as a mismatch.
            return (false, null);
        }

        public string GetStringValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistry<string>(log, registryPath, valueName, registryView.ToWin32(), GetStringValue);
        }
        
        /// <summary>
        /// A null raw value counts as success with null. A MultiString is accepted only with
        /// exactly one element: {"a"} gives "a", while {"a","b"} fails.
        /// </summary>
        private static (bool Success, string Result) GetStringValue((RegistryValueKind ResultValueKind, object test) e)
        {
            if (e.test is null)
                return (true, null);

            switch (e.ResultValueKind)
            {
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                    return (true, (string)e.test);
                case RegistryValueKind.MultiString:
                    var array = (string[])e.test;
                    if (array.Length == 1)
                        return (true, array[0]);
                    break;
            }

            // default here is (false, null), which the callers report as a kind mismatch.
            return default;
        }

        public string[] GetStringValues(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistry<string[]>(log, registryPath, valueName, registryView.ToWin32(), GetStringArrayValue);
        }

        /// <summary>
        /// A String or ExpandString is wrapped into a one-element array, so a plain string also
        /// reads as a list.
        /// </summary>
        private static (bool Success, string[] Result) GetStringArrayValue((RegistryValueKind ResultValueKind, object test) e)
        {
            if (e.test is null)
                return (true, null);

            switch (e.ResultValueKind)
            {
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                    return (true, new[] { (string)e.test });
                case RegistryValueKind.MultiString:
                    var array = (string[])e.test;
                    // The stored array is returned as is, with no copy made here.
                    return (true, array);
            }

            return default;
        }

        public int? GetDwordValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistry<int?>(log, registryPath, valueName, registryView.ToWin32(), GetInt32Value);
        }

        private static (bool Success, int? Result) GetInt32Value((RegistryValueKind ResultValueKind, object test) e)
        {
            // Only DWORD values are accepted, unboxed to int; any other kind fails, and GetValue
            // then moves on to QWord.
            if (e.ResultValueKind == RegistryValueKind.DWord)
                return (true, (int)e.test);
            else
                return default;
        }

        public long? GetQwordValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistry<long?>(log, registryPath, valueName, registryView.ToWin32(), GetInt64Value);
        }

        private static (bool Success, long? Result) GetInt64Value((RegistryValueKind ResultValueKind, object test) e)
        {
            // Only QWORD values are accepted, unboxed to long.
            if (e.ResultValueKind == RegistryValueKind.QWord)
                return (true, (long)e.test);
            else
                return default;
        }

        public byte[] GetBinaryValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
        {
            return GetValueFromRegistry<byte[]>(log, registryPath, valueName, registryView.ToWin32(), GetBinaryValue);
        }

        private static (bool Success, byte[] Result) GetBinaryValue((RegistryValueKind ResultValueKind, object test) e)
        {
            // Only Binary values are accepted, cast to byte[].
            if (e.ResultValueKind == RegistryValueKind.Binary)
                return (true, (byte[])e.test);
            else
                return default;
        }

        /// <summary>
        /// Shared synchronous reader for the public Get*Value methods. It opens the key read-only,
        /// tells a missing key apart from a missing value, and lets the converter decide whether
        /// the stored kind fits. Every failure, including exceptions from the converter or
        /// ConvertResult, is logged and returns default(T).
        /// </summary>
        private static T GetValueFromRegistry<T>(ILogger log, RegistryPath registryPath, string valueName, Microsoft.Win32.RegistryView registryView, Func<(RegistryValueKind ResultValueKind, object test), (bool Success, T Result)> converter)
        {
            try
            {
                using var local = Microsoft.Win32.RegistryKey.OpenBaseKey(registryPath.Hive.ToWin32(), registryView);
                using var key = local.OpenSubKey(registryPath.Path, false);

                if (key == null)
                {
                    log.WithWarning("Error reading key [{Path:l}] from registry view {View}: Key not found.")
                       .Args(registryPath.GetRegEditPath(true), registryView)
                       .Log();
                    return default;
                }

                // With null as the fallback, a missing value is detected here; an empty name
                // addresses the default value.
                var value = key.GetValue(valueName, null);
                if (value == null)
                {
                    // A missing default value returns default without logging, while a named value
                    // that is missing gets a warning.
                    if (!string.IsNullOrEmpty(valueName))
                    {
                        log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}: No value exists with that name.")
                            .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                            .Log();
                    }
                    return default;
                }

                // The kind is looked up by the same name after the value was found, so it
                // describes that same value.
                var valueKind = key.GetValueKind(valueName).FromWin32();
                var (success, result) = converter.Invoke((valueKind, value));
                // ConvertResult receives a tuple built from the converter's flag and result; for
                // the numeric readers it turns the boxed number into T.
                if (success)
                    return ConvertResult<T>(new(success, result));

                // This warning logs the raw value as is, unlike the Task-returning twin, which
                // formats it first.
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}: Value {Value} is not a string but of type {ValueKind}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView, value, valueKind)
                    .Log();

                return default;
            }
            catch (Exception ex)
            {
                log.WithWarning("Error reading value [{Path:l}]@{ValueName:l} from registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), valueName, registryView)
                    .Exception(ex)
                    .Log();
                return default;
            }
        }
    }

}

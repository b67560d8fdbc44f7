/*
 * Carries out the /Config subcommands against a subscription store. Run picks the command switch
 * and reads the remaining switches through CmdArguments into a cloud or subscription DTO. It then
 * writes that DTO through the store and prints each result to the console. Every path checks
 * CmdArguments.HasUnused before it writes, so a stray switch aborts the command and leaves the
 * database unchanged. FindCloud and FindSubscription turn an unknown id into an ArgumentException
 * rather than a null result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cyroRel.CloudSync.API;

namespace cyroRel.CloudSync.Cmd
{
    /// <summary>
    /// The /CONFIG command: lists and edits the clouds and subscriptions in the database, and
    /// picks the cloud and subscriptions for /SyncNow, /ClearEmptyFolder and /Dump. Program calls
    /// it with the set-value helpers of CmdArguments (forUpdate: only the given switches change a
    /// stored entry).
    /// </summary>
    class CmdConfigure
    {
        private readonly CmdArguments args;
        private readonly ISubscriptionStore store;
        private readonly IcyroRelService cyroRelService;
        private readonly AppSettings settings;

        /// <summary>
        /// args and store are required. cyroRelService may be null, which only skips the folder
        /// check in EditSubscription. A null settings becomes a fresh AppSettings, so later code
        /// need not test it.
        /// </summary>
        public CmdConfigure(CmdArguments args, ISubscriptionStore store, IcyroRelService cyroRelService, AppSettings settings)
        {
            this.args = args ?? throw new ArgumentNullException(nameof(args));
            this.store = store ?? throw new ArgumentNullException(nameof(store));
            this.cyroRelService = cyroRelService;
            this.settings = settings ?? new AppSettings();
        }

        public static void ShowHelp()
        {
            Console.WriteLine("cyroRel.CloudSync.exe /Config <command> [options]");
            Console.WriteLine("  /List                                  show the clouds and their subscriptions");
            Console.WriteLine("  /AddCloud /Name <name> /Tenant <cyroRel tenant id> /ArchiveId <id> [/TenantCloud <O365 tenant>]");
            Console.WriteLine("                                         (/TenantCloud defaults to O365:Tenant of the settings)");
            Console.WriteLine("  /UpdateCloud /CloudId <id> [/Name ..] [/Tenant ..] [/ArchiveId ..] [/TenantCloud ..]");
            Console.WriteLine("  /DeleteCloud /CloudId <id>             deletes the cloud with its subscriptions and items");
            Console.WriteLine("  /AddSubscription [/CloudId <id>] /Resource <url or drive path> [/FolderUri <cyroRel folder uri>]");
            Console.WriteLine("                   [/DeleteOnArchive true|false] [/RetentionMonths <n, -1 = unlimited>] [/Excludes <regex>]");
            Console.WriteLine("  /UpdateSubscription [/CloudId <id>] /SubscriptionId <id> [options as for /AddSubscription]");
            Console.WriteLine("  /DeleteSubscription [/CloudId <id>] /SubscriptionId <id>");
            Console.WriteLine("  /CloudId can be left out when there is only one cloud.");
        }

        /// <summary>
        /// Runs the command; false when it failed or when arguments were left unused.
        /// </summary>
        public bool Run()
        {
            // Switches are tested in a fixed order, so when several command switches are given,
            // the first one in this chain wins.
            bool ok;
            if (args.HasArgument("/List"))
                ok = List();
            else if (args.HasArgument("/AddCloud"))
                ok = EditCloud(new CloudDto { Type = CloudType.O365 }, false);
            else if (args.HasArgument("/UpdateCloud"))
                ok = EditCloud(FindCloud(args.GetArgumentMustInt("/CloudId")), true);
            else if (args.HasArgument("/DeleteCloud"))
            {
                // An unknown id throws ArgumentException before the unused check; the delete runs
                // only when no stray switch is left.
                var cloud = FindCloud(args.GetArgumentMustInt("/CloudId"));
                ok = !args.HasUnused;
                if (ok)
                {
                    store.DeleteCloud(cloud.CloudId);
                    Console.WriteLine($"Cloud {cloud.CloudId} deleted.");
                }
            }
            else if (args.HasArgument("/AddSubscription"))
                ok = EditSubscription(GetCloud(), new SubscriptionO365Dto { Settings = new SubscriptionSettings() }, false);
            else if (args.HasArgument("/UpdateSubscription"))
            {
                var cloud = GetCloud();
                ok = EditSubscription(cloud, FindSubscription(cloud, args.GetArgumentMustInt("/SubscriptionId")), true);
            }
            else if (args.HasArgument("/DeleteSubscription"))
            {
                var sub = FindSubscription(GetCloud(), args.GetArgumentMustInt("/SubscriptionId"));
                ok = !args.HasUnused;
                if (ok)
                {
                    store.DeleteSubscription(sub.Id);
                    Console.WriteLine($"Subscription {sub.Id} deleted.");
                }
            }
            else
            {
                // No known command was given: show the help and report failure.
                ShowHelp();
                ok = false;
            }

            // Leftover switches are printed and turn the result into false whatever the branch
            // returned, including after ShowHelp.
            if (args.HasUnused)
            {
                Console.WriteLine("Unknown arguments found: " + args.GetUnused());
                return false;
            }

            return ok;
        }

        /// <summary>
        /// The cloud named by /CloudId, or the only cloud there is.
        /// </summary>
        public CloudDto GetCloud()
        {
            // 0 serves as "not given", so a cloud with id 0 cannot be picked explicitly; without
            // /CloudId the store must hold exactly one cloud.
            var cloudId = args.GetArgumentInt("/CloudId", 0);
            if (cloudId != 0)
                return FindCloud(cloudId);

            var clouds = store.ListClouds();
            if (clouds.Count == 0)
                throw new ArgumentException("No cloud is configured (use /Config /AddCloud)!");
            if (clouds.Count > 1)
                throw new ArgumentException("There are several clouds, select one with /CloudId <id>!");
            return clouds[0];
        }

        /// <summary>
        /// The ids given by /SubscriptionId as a comma separated list; empty when not given.
        /// </summary>
        public List<int> GetSubscriptionIds()
        {
            // For example, the value "3, 5,,7" gives [3, 5, 7]: parts are trimmed and empty parts
            // dropped, and a part that is not a number makes int.Parse throw FormatException.
            return args.GetArgumentAndConvert("/SubscriptionId", value => value == null
                ? new List<int>()
                : value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                       .Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToList());
        }

        /// <summary>
        /// Loads all clouds and searches them in memory; a missing id throws instead of returning
        /// null.
        /// </summary>
        private CloudDto FindCloud(int cloudId)
        {
            return store.ListClouds().FirstOrDefault(c => c.CloudId == cloudId)
                ?? throw new ArgumentException($"There is no cloud with the id {cloudId}!");
        }

        /// <summary>
        /// Only the given cloud's subscriptions are searched, so an id from another cloud is
        /// reported as missing.
        /// </summary>
        private SubscriptionO365Dto FindSubscription(CloudDto cloud, int id)
        {
            return store.ListSubscription(cloud.CloudId).FirstOrDefault(s => s.Id == id)
                ?? throw new ArgumentException($"There is no subscription with the id {id} in the cloud {cloud.CloudId}!");
        }

        private bool List()
        {
            // Any switch besides /List makes it return false without printing anything.
            if (args.HasUnused)
                return false;

            foreach (var cloud in store.ListClouds())
            {
                Console.WriteLine($"Cloud: CloudId: {cloud.CloudId,3}, Type: {cloud.Type}, Name: {cloud.Name}, Tenant: {cloud.CyroRelTenant}, TenantCloud: {cloud.TenantCloud}, ArchiveId: {cloud.ArchiveId}");
                foreach (var sub in store.ListSubscription(cloud.CloudId))
                {
                    // The ,3 right-aligns the id in three columns, and the u format prints the
                    // expiration in universal sortable form.
                    Console.WriteLine($"  Subscription: Id: {sub.Id,3}, Resource: {sub.Resource}, FolderUri: {sub.FolderUri}, Expiration: {sub.Expiration:u}, SubscriptionId: {sub.SubscriptionId}");
                    // Settings may be null for stored entries; these fields then print empty.
                    Console.WriteLine($"                DeleteOnArchive: {sub.Settings?.DeleteOnArchive}, RetentionMonths: {sub.Settings?.RetentionMonths}, Excludes: {sub.Settings?.ExcludeRegex}");
                }
            }

            return true;
        }

        private bool EditCloud(CloudDto cloud, bool forUpdate)
        {
            args.SetValueStr("/Name", v => cloud.Name = v, forUpdate);
            args.SetValueInt("/Tenant", v => cloud.CyroRelTenant = v, forUpdate);
            args.SetValueInt("/ArchiveId", v => cloud.ArchiveId = v, forUpdate);
            // settings.O365?.Tenant is passed as the default, so a missing O365 section passes
            // null.
            args.SetValueStr("/TenantCloud", v => cloud.TenantCloud = v, settings.O365?.Tenant, forUpdate);
            // Returning here leaves the database untouched, though the DTO may already hold new
            // values.
            if (args.HasUnused)
                return false;

            // Checked after the defaults are applied: neither the switch nor the setting supplied
            // a tenant.
            if (string.IsNullOrEmpty(cloud.TenantCloud))
                throw new ArgumentException("The argument /TenantCloud was not supplied (and O365:Tenant is not set)!");

            if (forUpdate)
            {
                store.UpdateCloud(cloud);
            }
            else
            {
                // The store returns the new id, which the message below prints.
                cloud.CloudId = store.AddCloud(cloud);
            }

            Console.WriteLine($"Cloud {cloud.CloudId} ({cloud.Name}) {(forUpdate ? "updated" : "added")}.");
            return true;
        }

        private bool EditSubscription(CloudDto cloud, SubscriptionO365Dto sub, bool forUpdate)
        {
            // A stored subscription may have no settings; the lambdas below write into
            // sub.Settings and would fail on null.
            sub.Settings ??= new SubscriptionSettings();
            var resource = args.SetValueStr("/Resource", v => sub.Resource = v, forUpdate);
            var folderUri = args.SetValueStr("/FolderUri", v => sub.FolderUri = v, null, forUpdate);
            args.SetValueBln("/DeleteOnArchive", v => sub.Settings.DeleteOnArchive = v, false, forUpdate);
            // Empty text stores null and "-1" stores -1 (unlimited, per the help); text that is
            // not an integer makes int.Parse throw.
            args.SetValueStr("/RetentionMonths", v => sub.Settings.RetentionMonths = string.IsNullOrEmpty(v) ? null : int.Parse(v, CultureInfo.InvariantCulture), null, forUpdate);
            args.SetValueStr("/Excludes", v => sub.Settings.Excludes = v, null, forUpdate);
            if (args.HasUnused)
                return false;

            // A changed resource needs a new delta and a new Graph subscription.
            if (forUpdate && resource != null)
            {
                sub.Delta = null;
                sub.ResourcePath = null;
            }

            // The cyroRel folder must exist, documents of new cloud files are archived below it.
            if (!string.IsNullOrEmpty(folderUri) && cyroRelService != null)
            {
                // .Result waits synchronously, and a failure inside the task surfaces as an
                // AggregateException; a null folder aborts before anything is stored.
                var folder = cyroRelService.GetOrCreateFolder(cloud.CyroRelTenant, folderUri).Result;
                if (folder == null)
                {
                    Console.WriteLine($"The folder '{folderUri}' was not found in the tenant {cloud.CyroRelTenant}!");
                    return false;
                }
            }

            if (forUpdate)
            {
                store.UpdateSubscription(cloud.CloudId, sub);
            }
            else
            {
                // A new entry starts with an empty SubscriptionId rather than null, so /List shows
                // it blank.
                sub.SubscriptionId = string.Empty;
                sub.Id = store.AddSubscription(cloud.CloudId, sub);
            }

            Console.WriteLine($"Subscription {sub.Id} of the cloud {cloud.CloudId} {(forUpdate ? "updated" : "added")}.");
            return true;
        }
    }
}

/*
 * Runs one bulk-edit command from the command line: the first argument picks the command and the
 * rest are its options. Each command calls one BulkDataEditManager method and prints the result to
 * standard output, with rows as tab-separated columns. Run and its helpers report bad input by
 * throwing FormatException, which Main turns into the usage text and exit code 1. An unknown or
 * missing command prints the same usage text and exit code.
 */
using Dynamicweb.BulkDataEdit;
using Dynamicweb.BulkDataEdit.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BulkDataEditExample
{
    /// <summary>
    /// Does the host's part: runs one job of BulkDataEditManager per command on the stand-in database.
    /// </summary>
    public static class Program
    {
        private const string Usage = @"usage:
  modules
  paragraphs [--module NAME] [--area ID] [--hide-empty]
  update-paragraph ID FIELD=VALUE...
  tasks
  task-settings [--task ID] [--hide-empty]
  update-task ID NAME=VALUE...";

        public static int Main(string[] args)
        {
            try
            {
                // With no arguments, FirstOrDefault gives null, and the switch sends null to the
                // default case.
                return Run(args.FirstOrDefault(), args.Skip(1).ToList());
            }
            catch (FormatException)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
        }

        private static int Run(string command, List<string> options)
        {
            switch (command)
            {
                case "modules":
                    foreach (ParserType parserType in new[] { ParserType.ParagraphModule, ParserType.ScheduledTaskModule })
                    {
                        Console.WriteLine(parserType + ": " + string.Join(", ", BulkDataEditManager.GetSupportedModules(parserType)));
                    }
                    return 0;
                case "paragraphs":
                    // Remove both reports whether the flag was there and takes it out of the list.
                    // Only that bool is passed on, so the flag's position does not matter.
                    foreach (ModuleSettings setting in BulkDataEditManager.GetModuleData(options.Remove("--hide-empty"),
                        Option(options, "--module", string.Empty), int.Parse(Option(options, "--area", "0"))))
                    {
                        // The key joins the paragraph id and the field name. For example,
                        // paragraph 200 and ListTemplate give "200_:_ListTemplate", so each row is
                        // keyed by paragraph and field.
                        Console.WriteLine(string.Join("\t", setting.CreateKey(setting.ParagraphId.ToString(), setting.FieldName), setting.AreaName,
                            setting.PageName, setting.ParagraphName, setting.ModuleSystemName, setting.FieldName, setting.FieldValue));
                    }
                    return 0;
                case "update-paragraph":
                    // The first option must be the numeric paragraph id. The printed bool is the
                    // manager's result for the whole batch.
                    Console.WriteLine(BulkDataEditManager.UpdateModuleSettings(int.Parse(options[0]), Settings(options)));
                    return 0;
                case "tasks":
                    foreach (KeyValuePair<int, string> task in BulkDataEditManager.GetAvailableScheduledTasks())
                    {
                        Console.WriteLine(task.Key + "\t" + task.Value);
                    }
                    return 0;
                case "task-settings":
                    foreach (ModuleSettings setting in BulkDataEditManager.GetScheduledTaskData(options.Remove("--hide-empty"),
                        int.Parse(Option(options, "--task", "0"))))
                    {
                        Console.WriteLine(string.Join("\t", setting.CreateKey(setting.TaskId.ToString(), setting.FieldName), setting.TaskName,
                            setting.FieldName, setting.FieldValue));
                    }
                    return 0;
                case "update-task":
                    Console.WriteLine(BulkDataEditManager.UpdateScheduledTaskSettings(int.Parse(options[0]), Settings(options)));
                    return 0;
                default:
                    Console.Error.WriteLine(Usage);
                    return 1;
            }
        }

        /// <summary>
        /// The value after the option's name, or the default when the option is not given.
        /// </summary>
        private static string Option(List<string> options, string name, string defaultValue)
        {
            // IndexOf finds the first occurrence, so if an option is repeated, the first one wins.
            int index = options.IndexOf(name);
            if (index < 0)
            {
                return defaultValue;
            }

            // A name given as the last argument has no value to take, so it counts as a usage
            // error rather than falling back to the default.
            if (index + 1 >= options.Count)
            {
                throw new FormatException(name + " needs a value");
            }

            return options[index + 1];
        }

        /// <summary>
        /// The NAME=VALUE pairs after the id; at least one is needed.
        /// </summary>
        private static IEnumerable<ModuleSettings> Settings(List<string> options)
        {
            // Index 0 holds the id. Every later token must contain '=', so one bad pair rejects
            // the whole command before anything is saved.
            if (options.Count < 2 || !options.Skip(1).All(x => x.Contains('=')))
            {
                throw new FormatException("NAME=VALUE pairs are needed");
            }

            // Each pair is split at its first '=', so "Note=a=b" gives name "Note" and value
            // "a=b", and "Note=" gives an empty value. ToList makes the list once, before the
            // update runs.
            return options.Skip(1).Select(x => new ModuleSettings { FieldName = x.Substring(0, x.IndexOf('=')), FieldValue = x.Substring(x.IndexOf('=') + 1) }).ToList();
        }
    }
}

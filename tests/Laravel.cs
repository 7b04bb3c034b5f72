/*
 * Shared helpers for the builder tests. NewFolder makes a uniquely named temporary Laravel tree,
 * and Read and Migrations read the builders' output back. The remaining methods make Setting,
 * module, field, relation and collection objects with a fixed author and descriptions derived from
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Models;
using BuildEnum = Models.Build.BuildEnum;
using Xunit;

// Migration and Test keep static state and InitDatabase uses the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh temporary Laravel folder and the modules the builders take.
    /// </summary>
    public static class Laravel
    {
        public static string NewFolder()
        {
            // Format "N" gives 32 hex digits without dashes, so each call gets its own folder and
            // tests never see each other's files.
            var src = Path.Combine(Path.GetTempPath(), "laravel-" + Guid.NewGuid().ToString("N"));
            // Only the two database folders are made; tests stays absent unless Test.Build creates
            // it, which TestTest checks.
            Directory.CreateDirectory(Path.Combine(src, "database", "factories"));
            Directory.CreateDirectory(Path.Combine(src, "database", "migrations"));
            return src;
        }

        public static string Read(string src, params string[] path)
        {
            return File.ReadAllText(Path.Combine(src, Path.Combine(path)));
        }

        public static string[] Migrations(string src)
        {
            // Ordinal order on names that start with date and counter; MigrationTest checks the
            // counters then rise by one.
            return Directory.GetFiles(Path.Combine(src, "database", "migrations")).Select(Path.GetFileName)
                .OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public static Setting Setting(Setting.ModuleRelationTypeEnum type)
        {
            return new Setting { authorName = "tester", moduleRelationType = type };
        }

        public static ModuleObject Module(string name, BuildEnum build)
        {
            // The description is the name plus " description", which MigrationTest expects in the
            // column comment, for example 'PostCategory description ID'.
            return new ModuleObject { name = name, description = name + " description", build = build };
        }

        public static FieldObject Field(string name, Models.Field.TypeEnum type, BuildEnum build = BuildEnum.New)
        {
            // id stays 0; the builders in these tests go by name, type and build state.
            return new FieldObject { name = name, description = name + " description", type = type, build = build };
        }

        public static RelationObject Relation(ModuleObject module, string aimName, Models.Relation.TypeEnum type,
            BuildEnum build = BuildEnum.New, bool original = true)
        {
            // The aim module is always UnBuild; pass original false to make the side that should
            // not yield a link table.
            return new RelationObject
            {
                moduleObject = module, aimModuleObject = Module(aimName, BuildEnum.UnBuild), type = type,
                build = build, original = original
            };
        }

        public static ModuleCollection Collection(ModuleObject module, List<FieldObject> fields,
            params RelationObject[] relations)
        {
            // The relations become a List so tests can RemoveRange, Reverse and ForEach over them.
            return new ModuleCollection
                { moduleObject = module, fieldObjects = fields, relationObjects = relations.ToList() };
        }
    }
}

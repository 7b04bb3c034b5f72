/*
 * Does what the engine would do when the scene starts, by calling InitDatabase's non-public Start
 * through reflection. It then describes one BlogPost module with five fields and a HasOne relation
 * to PostCategory. That module goes to the Factory, Migration and Test builders in that order,
 * each with the same RealRelation setting, the same flag and the Laravel folder taken from
 * args[0].
 */
using System.Collections.Generic;
using System.Reflection;
using Bootstraps;
using Build.Laravel.Windows;
using Models;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: starts InitDatabase as the scene would, then builds one module into
    /// the Laravel folder given as the first argument.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// args[0] must name the Laravel folder; with no argument the index throws only after Start
        /// has already run, so the database is set up but nothing is built.
        /// </summary>
        public static void Main(string[] args)
        {
            // The engine calls the private Start when the scene starts.
            typeof(InitDatabase).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new InitDatabase(), null);

            // RealRelation lets the HasOne below become a column on the module's own table instead
            // of a middle table.
            var setting = new Setting { authorName = "example", moduleRelationType = Setting.ModuleRelationTypeEnum.RealRelation };
            // Marked New, the state under which MigrationTest expects a create-table migration
            // rather than an add-columns one.
            var blogPost = new ModuleObject { name = "BlogPost", description = "文章", build = Models.Build.BuildEnum.New };
            var moduleCollection = new ModuleCollection
            {
                moduleObject = blogPost,
                fieldObjects = new List<FieldObject>
                {
                    new FieldObject { id = 1, name = "id", description = "主键", type = Field.TypeEnum.Primary, build = Models.Build.BuildEnum.New },
                    new FieldObject { id = 2, name = "title", description = "标题", type = Field.TypeEnum.String, build = Models.Build.BuildEnum.New },
                    new FieldObject { id = 3, name = "view_count", description = "浏览数", type = Field.TypeEnum.Integer, build = Models.Build.BuildEnum.New },
                    new FieldObject { id = 4, name = "cover", description = "封面", type = Field.TypeEnum.Storage, build = Models.Build.BuildEnum.New },
                    new FieldObject { id = 5, name = "timestamps", description = "创建日期 & 更新日期", type = Field.TypeEnum.Timestamps, build = Models.Build.BuildEnum.New },
                },
                relationObjects = new List<RelationObject>
                {
                    new RelationObject
                    {
                        // The same blogPost instance the collection holds; the aim module keeps
                        // the default build, UnBuild.
                        moduleObject = blogPost,
                        aimModuleObject = new ModuleObject { name = "PostCategory", description = "分类" },
                        type = Relation.TypeEnum.HasOne,
                        build = Models.Build.BuildEnum.New,
                        original = true,
                    },
                },
            };
            Factory.Build(moduleCollection, setting, true, args[0]);
            Migration.Build(moduleCollection, setting, true, args[0]);
            // With the flag true, TestTest shows tests are written even for a New module; with
            // false a New module gets none.
            Test.Build(moduleCollection, setting, true, args[0]);
        }
    }
}

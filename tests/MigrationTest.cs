/*
 * Checks the migrations Migration.Build writes for a BlogPost module under each relation setting.
 * The cases are a create-table file for a New module, an add-columns file for an existing one,
 * link tables for many-to-many relations and Storage fields, and no file when nothing is New.
 * Names are compared without their date prefix and in counter order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Build.Laravel.Windows;
using Models;
using Xunit;
using BuildEnum = Models.Build.BuildEnum;

namespace Tests
{
    public class MigrationTest
    {
        /// <summary>
        /// title is UnBuild while view_count and cover are New. The relations are New HasOne, New
        /// original BelongsToMany, New HasMany, New non-original BelongsToMany Label, and UnBuild
        /// HasOneThrough Author.
        /// </summary>
        private static ModuleCollection BlogPost(BuildEnum build)
        {
            var module = Laravel.Module("BlogPost", build);
            return Laravel.Collection(module, new List<FieldObject>
                {
                    Laravel.Field("title", Field.TypeEnum.String, BuildEnum.UnBuild),
                    Laravel.Field("view_count", Field.TypeEnum.Integer),
                    Laravel.Field("cover", Field.TypeEnum.Storage),
                },
                Laravel.Relation(module, "PostCategory", Relation.TypeEnum.HasOne),
                Laravel.Relation(module, "Tag", Relation.TypeEnum.BelongsToMany),
                Laravel.Relation(module, "Comment", Relation.TypeEnum.HasMany),
                Laravel.Relation(module, "Label", Relation.TypeEnum.BelongsToMany, BuildEnum.New, false),
                Laravel.Relation(module, "Author", Relation.TypeEnum.HasOneThrough, BuildEnum.UnBuild));
        }

        // The file names without their date, in counter order, after checking that the counters rise by one.
        private static string[] Names(string src)
        {
            // Group 1 is the counter after the three date parts and group 2 the rest, such as
            // "create_blog_posts_table.php".
            var files = Laravel.Migrations(src).Select(f => Regex.Match(f, @"^\d{4}_\d\d_\d\d_(\d+)_(.*)$")).ToArray();
            // Reads files[0], so this helper needs at least one migration; the empty case below
            // checks the folder directly.
            var first = int.Parse(files[0].Groups[1].Value);
            // Enumerable.Range(first, count) demands consecutive counters, so a gap or a repeat
            // fails the test.
            Assert.Equal(Enumerable.Range(first, files.Length), files.Select(f => int.Parse(f.Groups[1].Value)));
            return files.Select(f => f.Groups[2].Value).ToArray();
        }

        [Fact]
        public void NewModuleGetsCreateTableThenLinkTables()
        {
            var src = Laravel.NewFolder();
            Migration.Build(BlogPost(BuildEnum.New),
                Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            // Under RealRelation only the original BelongsToMany Tag gets a link table; Label,
            // Comment and Author get none, and the Storage field's table comes last.
            Assert.Equal(new[]
            {
                "create_blog_posts_table.php", "create_blog_post_tag_table.php",
                "create_blog_post_cover_resource_storage_table.php"
            }, Names(src));
            var files = Laravel.Migrations(src);
            var create = Laravel.Read(src, "database", "migrations", files[0]);
            Assert.Contains("class CreateBlogPostsTable extends Migration", create);
            Assert.Contains("Schema::create('blog_posts'", create);
            // The HasOne becomes an indexed column on the module's own table, commented with the
            // aim module's description.
            Assert.Contains("$table->bigInteger('post_category_id')->index()->default(0)->comment('PostCategory description ID');", create);
            // title appears although UnBuild, since a new table takes every field.
            Assert.Contains("$table->string('title')->default('')", create);
            Assert.Contains("$table->integer('view_count')->default(0)", create);
            Assert.Contains("$table->bigInteger('cover_id')->default(0)", create);
            Assert.DoesNotContain("tag_id", create);
            var link = Laravel.Read(src, "database", "migrations", files[1]);
            Assert.Contains("class CreateBlogPostTagTable extends Migration", link);
            // The link table holds one indexed id per side, named from the snake-case module
            // names.
            Assert.Contains("$table->bigInteger('blog_post_id')->index()", link);
            Assert.Contains("$table->bigInteger('tag_id')->index()", link);
            Assert.Contains("Schema::dropIfExists('blog_post_tag');", link);
        }

        [Fact]
        public void AllForMiddleLinksEveryNewOriginalRelation()
        {
            var src = Laravel.NewFolder();
            // The module is UnBuild, but with the flag true a create-table file is still written
            // first.
            Migration.Build(BlogPost(BuildEnum.UnBuild),
                Laravel.Setting(Setting.ModuleRelationTypeEnum.AllForMiddle), true, src);

            // Every New original relation, HasOne and HasMany included, gets a link table;
            // non-original Label and UnBuild Author do not.
            Assert.Equal(new[]
            {
                "create_blog_posts_table.php", "create_blog_post_post_category_table.php",
                "create_blog_post_tag_table.php", "create_blog_post_comment_table.php",
                "create_blog_post_cover_resource_storage_table.php"
            }, Names(src));
            // With a middle table for the HasOne, no post_category_id column goes on the module's
            // table.
            Assert.DoesNotContain("post_category_id", Laravel.Read(src, "database", "migrations", Laravel.Migrations(src)[0]));
        }

        [Fact]
        public void ExistingModuleGetsAddColumnsMigration()
        {
            var src = Laravel.NewFolder();
            var moduleCollection = BlogPost(BuildEnum.UnBuild);
            // A New BelongsToMany ahead of the HasOne adds no column here, only its link table.
            moduleCollection.relationObjects.RemoveRange(2, 2);
            // RemoveRange(2, 2) drops Comment and Label, and Reverse leaves Author, Tag,
            // PostCategory.
            moduleCollection.relationObjects.Reverse();
            Migration.Build(moduleCollection, Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            // The add-columns file is named after post_category even though Tag comes before it in
            // the list.
            Assert.Equal(new[]
            {
                "add_post_category_to_blog_posts_table.php", "create_blog_post_tag_table.php",
                "create_blog_post_cover_resource_storage_table.php"
            }, Names(src));
            var add = Laravel.Read(src, "database", "migrations", Laravel.Migrations(src)[0]);
            Assert.Contains("class AddPostCategoryToBlogPostsTable extends Migration", add);
            // The exact whitespace is asserted, including a blank indented line before the first
            // column, so a change in template spacing fails here.
            Assert.Contains("Schema::table('blog_posts', function (Blueprint $table) {\n            \n" +
                            "            $table->bigInteger('post_category_id')", add);
            Assert.Contains("$table->integer('view_count')", add);
            // The UnBuild title field is not added again.
            Assert.DoesNotContain("'title'", add);
            // down drops the added columns in the order they were added, both Storage columns
            // included, with a trailing ", " before the bracket.
            Assert.Contains("$table->dropColumn(['post_category_id', 'view_count', 'cover_id', 'cover_format', ]);", add);
        }

        [Fact]
        public void ExistingModuleWithNothingNewGetsNoMigration()
        {
            var src = Laravel.NewFolder();
            var moduleCollection = BlogPost(BuildEnum.UnBuild);
            moduleCollection.fieldObjects.ForEach(fo => fo.build = BuildEnum.UnBuild);
            moduleCollection.relationObjects.ForEach(ro => ro.build = BuildEnum.UnBuild);
            // With nothing New and the flag false, the builder writes no file at all.
            Migration.Build(moduleCollection, Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            Assert.Empty(Laravel.Migrations(src));
        }
    }
}

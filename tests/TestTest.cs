/*
 * Checks the PHP tests Test.Build writes: four feature files per module under tests/Feature and
 * one unit file with a case per relation. Under RealRelation each case is named and typed after
 * its relation kind; under AllForMiddle it switches to a through-style case. A New module built
 * with the flag false gets no tests at all.
 */
using System.Collections.Generic;
using System.IO;
using Build.Laravel.Windows;
using Models;
using Xunit;
using BuildEnum = Models.Build.BuildEnum;

namespace Tests
{
    public class TestTest
    {
        /// <summary>
        /// No fields, and three New relations of different kinds, so each kind's unit case can be
        /// told apart.
        /// </summary>
        private static ModuleCollection BlogPost(BuildEnum build)
        {
            var module = Laravel.Module("BlogPost", build);
            return Laravel.Collection(module, new List<FieldObject>(),
                Laravel.Relation(module, "TagGroup", Relation.TypeEnum.HasOneThrough),
                Laravel.Relation(module, "PostCategory", Relation.TypeEnum.HasMany),
                Laravel.Relation(module, "Status", Relation.TypeEnum.BelongsTo));
        }

        [Fact]
        public void UnBuildModuleGetsFeatureAndUnitTests()
        {
            var src = Laravel.NewFolder();
            // An UnBuild module gets tests even with the flag false, unlike the New module in the
            // last test.
            Test.Build(BlogPost(BuildEnum.UnBuild), Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            // Files are named action plus the plural big-hump name, in a folder of that plural;
            // these files use "\n" line ends, while the factory file uses "\r\n".
            foreach (var action in new[] { "Get", "Store", "Update", "Delete" })
                Assert.Contains("namespace Tests\\Feature\\BlogPosts;\n\nuse App\\Models\\BlogPost;",
                    Laravel.Read(src, "tests", "Feature", "BlogPosts", action + "BlogPostsTest.php"));
            var get = Laravel.Read(src, "tests", "Feature", "BlogPosts", "GetBlogPostsTest.php");
            Assert.Contains("class GetBlogPostsTest extends TestCase", get);
            Assert.Contains("public function guests_cannot_get_blog_posts()", get);
            // The route name uses the singular snake name, while the test method uses the plural.
            Assert.Contains("route('api.v1.blog_post.show', $blogPost->id)", get);
            Assert.Contains("$this->assertSoftDeleted('blog_posts'",
                Laravel.Read(src, "tests", "Feature", "BlogPosts", "DeleteBlogPostsTest.php"));

            var unit = Laravel.Read(src, "tests", "Unit", "BlogPostTest.php");
            Assert.Contains("class BlogPostTest extends TestCase", unit);
            // The case name ends in the plural tag_groups, while the relation method called is the
            // singular tag_group().
            Assert.Contains("public function blog_post_has_one_through_tag_groups()", unit);
            Assert.Contains("'Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough', $blogPost->tag_group());", unit);
            Assert.Contains("$this->assertEquals($blogPost->tag_group->count(), 1);", unit);
            // "category" becomes "categories" by the consonant-plus-y rule of Helper.MakePlural.
            Assert.Contains("public function blog_post_has_many_post_categories()", unit);
            Assert.Contains("'Illuminate\\Database\\Eloquent\\Relations\\HasMany', $blogPost->post_categories());", unit);
            Assert.Contains("public function blog_post_belongs_to_status()", unit);
            // BelongsTo is exercised by creating the module with the aim's id in the status_id
            // key.
            Assert.Contains("$blogPost = create(BlogPost::class, ['status_id' => $status->id]);", unit);
            Assert.Contains("public function blog_post_can_paginate()", unit);
        }

        [Fact]
        public void AllForMiddleGetsThroughStyleTests()
        {
            var src = Laravel.NewFolder();
            // AllForMiddle with a New module and the flag true, so tests are written.
            Test.Build(BlogPost(BuildEnum.New), Laravel.Setting(Setting.ModuleRelationTypeEnum.AllForMiddle), true, src);

            var unit = Laravel.Read(src, "tests", "Unit", "BlogPostTest.php");
            Assert.Contains("@description PostCategory HasMany", unit);
            // HasMany turns into a has_many_through case, and the description still names the
            // original kind.
            Assert.Contains("public function blog_post_has_many_through_post_categories()", unit);
            // The through case creates five related records.
            Assert.Contains("$postCategories = create(\\App\\Models\\PostCategory::class, [], 5);", unit);
            // BelongsTo turns into a has_one_through case; "status" ends in s, so MakePlural gives
            // "statuses".
            Assert.Contains("public function blog_post_has_one_through_statuses()", unit);
            Assert.DoesNotContain("blog_post_belongs_to_status", unit);
            Assert.DoesNotContain("blog_post_has_many_post_categories", unit);
        }

        [Fact]
        public void NewModuleWithoutFullBuildGetsNoTests()
        {
            var src = Laravel.NewFolder();
            Test.Build(BlogPost(BuildEnum.New), Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            // Not even the tests folder is created, so a New module built without the flag writes
            // nothing here.
            Assert.False(Directory.Exists(Path.Combine(src, "tests")));
        }
    }
}

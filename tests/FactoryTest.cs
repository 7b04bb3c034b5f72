/*
 * Checks the factory file Factory.Build writes under database/factories. The tests cover which
 * fields and relations get an entry, how each field kind is faked, and that a second build on an
 * existing module adds only the newly New parts, just before the seeder marker. Each test uses its
 * own temporary folder.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Build.Laravel.Windows;
using Models;
using Xunit;
using BuildEnum = Models.Build.BuildEnum;

namespace Tests
{
    public class FactoryTest
    {
        /// <summary>
        /// Two New relations, a HasOne and a BelongsToMany, plus an UnBuild HasOne, so the tests
        /// can tell entries made by relation kind from those made by build state.
        /// </summary>
        private static ModuleCollection BlogPost(BuildEnum build, List<FieldObject> fields)
        {
            var module = Laravel.Module("BlogPost", build);
            return Laravel.Collection(module, fields,
                Laravel.Relation(module, "PostCategory", Relation.TypeEnum.HasOne),
                Laravel.Relation(module, "Tag", Relation.TypeEnum.BelongsToMany),
                Laravel.Relation(module, "Author", Relation.TypeEnum.HasOne, BuildEnum.UnBuild));
        }

        [Fact]
        public void NewModuleGetsOneEntryPerNewFieldAndHasOneRelation()
        {
            var src = Laravel.NewFolder();
            // A New module with the flag false; the UnBuild old_count field stands for a column
            // that must get no entry.
            Factory.Build(BlogPost(BuildEnum.New, new List<FieldObject>
            {
                Laravel.Field("id", Field.TypeEnum.Primary),
                Laravel.Field("title", Field.TypeEnum.String),
                Laravel.Field("cover", Field.TypeEnum.Storage),
                Laravel.Field("timestamps", Field.TypeEnum.Timestamps),
                Laravel.Field("old_count", Field.TypeEnum.Integer, BuildEnum.UnBuild),
            }), Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation), false, src);

            var factory = Laravel.Read(src, "database", "factories", "BlogPostFactory.php");
            Assert.Contains("use Illuminate\\Database\\Eloquent\\Factories\\Factory;\r\n\r\nclass BlogPostFactory extends Factory", factory);
            // The HasOne key and factory are the related module's, never the module's own.
            Assert.Contains("'post_category_id' => function () {\r\n                return \\App\\Models\\PostCategory::factory()->create()->id;", factory);
            // No own-key entry, none for the UnBuild Author HasOne and none for the BelongsToMany
            // Tag, which has no column under RealRelation.
            Assert.DoesNotContain("blog_post_id", factory);
            Assert.DoesNotContain("author_id", factory);
            Assert.DoesNotContain("tag_id", factory);
            Assert.Contains("'title' => $this->faker->text(16),", factory);
            // A Storage field becomes two entries, an id and a format, rather than one named
            // cover.
            Assert.Contains("'cover_id' => rand(1, 50),\r\n            'cover_format' => 'png',", factory);
            Assert.Contains("'created_at' => $this->faker->dateTime(),\r\n            'updated_at'", factory);
            Assert.DoesNotContain("old_count", factory);
            // The Primary field gets no entry, since the database assigns the id.
            Assert.DoesNotContain("'id'", factory);
            // The file must end with the marker line, which is where the second build below
            // inserts its entries.
            Assert.EndsWith("\r\n//<------ databaseSeeder↑\r\n        ];\r\n    }\r\n}\r\n", factory);
        }

        [Fact]
        public void AllForMiddleGetsNoRelationEntry()
        {
            var src = Laravel.NewFolder();
            // Under AllForMiddle, even with the flag true, no "_id'" entry appears at all, so the
            // New HasOne adds nothing either.
            Factory.Build(BlogPost(BuildEnum.UnBuild, new List<FieldObject>()),
                Laravel.Setting(Setting.ModuleRelationTypeEnum.AllForMiddle), true, src);

            Assert.DoesNotContain("_id'", Laravel.Read(src, "database", "factories", "BlogPostFactory.php"));
        }

        [Fact]
        public void ExistingModuleGetsNewEntriesBeforeTheMarker()
        {
            var src = Laravel.NewFolder();
            var setting = Laravel.Setting(Setting.ModuleRelationTypeEnum.RealRelation);
            var moduleCollection = BlogPost(BuildEnum.New, new List<FieldObject> { Laravel.Field("title", Field.TypeEnum.String) });
            Factory.Build(moduleCollection, setting, false, src);

            // Marks everything from the first build as built, so the second build must treat only
            // the added summary field as new.
            moduleCollection.moduleObject.build = BuildEnum.UnBuild;
            moduleCollection.relationObjects.ForEach(ro => ro.build = BuildEnum.UnBuild);
            moduleCollection.fieldObjects[0].build = BuildEnum.UnBuild;
            moduleCollection.fieldObjects.Add(Laravel.Field("summary", Field.TypeEnum.Text));
            Factory.Build(moduleCollection, setting, false, src);

            var factory = Laravel.Read(src, "database", "factories", "BlogPostFactory.php");
            Assert.Single(Regex.Matches(factory, "'title'"));
            Assert.Single(Regex.Matches(factory, "'post_category_id'"));
            // summary sits straight after title and before the marker, and the other entries
            // appear once, so the second build inserted rather than rewrote.
            Assert.Contains("'title' => $this->faker->text(16),\r\n            'summary' => $this->faker->sentence(),\r\n//<------ databaseSeeder↑", factory);
        }
    }
}

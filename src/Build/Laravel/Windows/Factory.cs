/*
 * Generates a Laravel model factory PHP file for one module. It either writes the whole file or
 * appends new entries to an existing one. Both paths build their definition() entries from
 * relation and field objects through GetRelationString and GetFieldString, so new entries look the
 * same whichever path wrote them. The full path closes its array with a marker line, and the
 * incremental path inserts its entries using that same marker as its tag, so the two strings must
 * stay identical.
 */
using System.Collections.Generic;
using Build.OS.Windows;
using Models;

namespace Build.Laravel.Windows
{
    public static class Factory
    {
        /// <summary>
        /// Writes a fresh file when fullBuild is set or the module itself is marked New. Otherwise
        /// it only adds entries for relations and fields marked New to the existing file.
        /// </summary>
        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            if (fullBuild || moduleCollection.moduleObject.build == Models.Build.BuildEnum.New)
                FullBuild(moduleCollection, setting, projectSrc);
            else
                IncrementBuild(moduleCollection, setting, projectSrc);
        }

        private static void FullBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            string factoryContent = "<?php\r\n\r\nnamespace Database\\Factories;\r\n\r\nuse App\\Models\\"
                                  + moduleCollection.moduleObject.name + ";\r\nuse Illuminate\\Database\\Eloquent\\Factories\\Factory;\r\n\r\nclass " + moduleCollection.moduleObject
                                      .name + "Factory extends Factory"
                                  + "\r\n{\r\n    /**\r\n     * The name of the factory's corresponding model.\r\n     *\r\n     * @var string\r\n     */\r\n    protected $model = "
                                  + moduleCollection.moduleObject.name + "::class;\r\n\r\n    /**\r\n     * Define the model's default state.\r\n     *\r\n     * @return array\r\n     */\r\n    public function definition(): array\r\n    {\r\n        return [";
            // Relation entries are emitted only in RealRelation mode, and they come before the
            // field entries in the array.
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                moduleCollection.relationObjects.ForEach(ro => { factoryContent += GetRelationString(ro); });
            moduleCollection.fieldObjects.ForEach(fo => { factoryContent += GetFieldString(fo); });
            // This marker must match the tagString in IncrementBuild exactly, including the CRLF
            // before it. If one changes without the other, later inserts can no longer find their
            // place.
            factoryContent += "\r\n//<------ databaseSeeder↑\r\n        ];\r\n    }\r\n}\r\n";
            FileHelper.CreateNewFile(GetFilePath(projectSrc, moduleCollection), factoryContent);
        }

        private static void IncrementBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // Both helpers return an empty string for anything not marked New, so rfs collects
            // only new entries and may stay empty.
            string rfs = "";
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                moduleCollection.relationObjects.ForEach(ro => { rfs += GetRelationString(ro); });
            moduleCollection.fieldObjects.ForEach(fo => { rfs += GetFieldString(fo); });
            string filePath = GetFilePath(projectSrc, moduleCollection);
            List<FileInsertContent> contentList = new List<FileInsertContent>
            {
                new FileInsertContent{insertContent = rfs, tagString = "\r\n//<------ databaseSeeder↑"}
            };
            // The tag is the marker FullBuild writes, which ties the inserted entries to the end
            // of the definition() array.
            FileHelper.InsertContentToFile(filePath, contentList);
        }

        /// <summary>
        /// Only a New HasOne relation yields an entry. Its key is the aim module name in snake form
        /// plus _id, and its closure creates a related model through that model's own factory and
        /// returns its id.
        /// </summary>
        private static string GetRelationString(RelationObject relationObject)
        {
            if (relationObject.build == Models.Build.BuildEnum.New)
            {
                if (relationObject.type == Relation.TypeEnum.HasOne)
                    return "\r\n            '" + Helper.MakeSnakelike(relationObject.aimModuleObject.name)
                                              + "_id' => function () {\r\n                return " +
                                              "\\App\\Models\\" + relationObject.aimModuleObject.name + "::factory()->create()->id;\r\n            },";
                else return "";
            }
            else return "";
        }

        /// <summary>
        /// Maps each New field's type to a fake-value expression, using keys that mirror the
        /// migration's column names. Storage yields two keys, &lt;name&gt;_id and
        /// &lt;name&gt;_format. Timestamps yields created_at and updated_at whatever the field is
        /// called. Types without a case, and fields not marked New, add nothing.
        /// </summary>
        private static string GetFieldString(FieldObject fo)
        {
            if (fo.build == Models.Build.BuildEnum.New)
                switch (fo.type)
                {
                    case Field.TypeEnum.Integer:
                        return "\r\n            '" + fo.name + "' => rand(1, 999),";
                    case Field.TypeEnum.IntegerIndex:
                        return "\r\n            '" + fo.name + "' => rand(1, 50),";
                    case Field.TypeEnum.String:
                        return "\r\n            '" + fo.name + "' => $this->faker->text(16),";
                    case Field.TypeEnum.StringIndex:
                        return "\r\n            '" + fo.name + "' => rand(13200000000, 19999999999),";
                    case Field.TypeEnum.TinyInteger:
                        // TinyInteger always gets the literal 1 rather than a random value.
                        return "\r\n            '" + fo.name + "' => 1,";
                    case Field.TypeEnum.Text:
                        return "\r\n            '" + fo.name + "' => $this->faker->sentence(),";
                    case Field.TypeEnum.Storage:
                        return "\r\n            '" + fo.name + "_id' => rand(1, 50),\r\n            '" + fo.name +
                               "_format' => 'png',";
                    case Field.TypeEnum.Decimal:
                        return "\r\n            '" + fo.name + "' => rand(1, 50),";
                    case Field.TypeEnum.Datetime:
                        return "\r\n            '" + fo.name + "' => $this->faker->dateTime(),";
                    case Field.TypeEnum.Timestamps:
                        return "\r\n            'created_at' => $this->faker->dateTime(),\r\n            'updated_at' => $this->faker->dateTime(),";
                    default: return "";
                }
            else return "";
        }

        /// <summary>
        /// Backslash separators are used, and the file is named &lt;Module&gt;Factory.php under
        /// database\factories.
        /// </summary>
        private static string GetFilePath(string projectSrc, ModuleCollection moduleCollection)
        {
            return projectSrc + "\\database\\factories\\" + moduleCollection.moduleObject.name + "Factory.php";
        }
    }
}

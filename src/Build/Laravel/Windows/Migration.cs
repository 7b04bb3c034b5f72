/*
 * Generates Laravel migration PHP files for a module. A new module or full build gets a
 * create-table migration; an existing module gets an add-columns migration for its new fields. New
 * relations and new Storage fields also get separate linking-table migrations. Every file name
 * starts with today's date and a six-digit counter held in _localSecond, which is seeded once and
 * advanced after each file, so files written in one run get distinct, increasing prefixes.
 */
using System;
using System.Collections.Generic;
using Build.OS.Windows;
using Models;
using UnityEngine;

namespace Build.Laravel.Windows
{
    public static class Migration
    {
        /// <summary>
        /// The counter is shared by all Build calls in the process, and zero means it has not been
        /// seeded yet. Each file-writing method reads it for the file name and then increments it.
        /// </summary>
        private static int _localSecond;

        /// <summary>
        /// The main migration is written first, then relation tables, then Storage tables, so the
        /// module's own file gets the lowest counter value of this call.
        /// </summary>
        public static void Build(
            ModuleCollection moduleCollection,
            Setting setting,
            bool fullBuild,
            string projectSrc)
        {
            // Seeding happens only while the counter is zero. Later calls continue from the
            // current value, so a long session keeps counting from the first build's time of day
            // rather than the current time.
            if (_localSecond == 0)
            {
                DateTime t = DateTime.Now;
                int h = int.Parse(t.ToString("HH"));
                int m = int.Parse(t.ToString("mm"));
                int s = int.Parse(t.ToString("ss"));
                // Scales the time of day by ten so up to ten files fit per clock second without
                // clashing; 14:05:09 gives 504000+3000+90 = 507090.
                _localSecond = h * 36000 + m * 600 + s * 10;
            }

            // Same choice as the factory generator: a full rebuild is used when requested or when
            // the module is New; otherwise an add-columns migration is made.
            if (fullBuild || moduleCollection.moduleObject.build == Models.Build.BuildEnum.New)
                FullBuild(moduleCollection, projectSrc, setting);
            else
                IncrementBuild(moduleCollection, projectSrc, setting);

            // These run on every build, full or incremental, and each one filters for objects
            // marked New on its own.
            CreateRelationFile(setting, moduleCollection.relationObjects, projectSrc);
            CreateFieldFile(moduleCollection.moduleObject, moduleCollection.fieldObjects, projectSrc);
        }

        private static void FullBuild(
            ModuleCollection moduleCollection,
            string projectSrc,
            Setting setting)
        {
            // The table name is the module name turned into small hump, then snake case, then made
            // plural. The class name instead uses the plural of the original name.
            string smallHumpName = Helper.MakeSmallHump(moduleCollection.moduleObject.name);
            string moduleNamePlural = Helper.MakePlural(moduleCollection.moduleObject.name);
            string tableName = Helper.MakePlural(Helper.MakeSnakelike(smallHumpName));
            string migrationContent = "<?php"
                                    + "\nuse App\\Models\\" + moduleCollection.moduleObject.name + ";"
                                    + "\nuse Illuminate\\Database\\Migrations\\Migration;"
                                    + "\nuse Illuminate\\Database\\Schema\\Blueprint;"
                                    + "\nuse Illuminate\\Support\\Facades\\Schema;"
                                    + "\n\nclass Create" + moduleNamePlural + "Table extends Migration"
                                    + "\n{\n    /**\n     * Run the migrations.\n     *\n     * @return void\n     */\n    public function up()\n    {\n        Schema::create('" +
                                      tableName + "', function (Blueprint $table) {\n            ";
            // In RealRelation mode, relation columns come before the field columns.
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                moduleCollection.relationObjects
                    .ForEach(ro => { migrationContent += GetMigrationRelationString(ro); });
            moduleCollection.fieldObjects
                .ForEach(fo =>
                {
                    // No build-flag check happens here, and GetMigrationFieldString does none
                    // either. A full build therefore writes every field the module has, not only
                    // New ones.
                    migrationContent += GetMigrationFieldString(fo.type, fo, moduleCollection.moduleObject);
                });
            // The marker line sits inside the Schema::create closure, just before it closes. The
            // add-columns migration places the same marker at the matching spot.
            migrationContent += "\n//<------ migration↑"
                              + "\n        });"
                              + "\n    }\n\n    /**\n     * Reverse the migrations.\n     *\n     * @return void\n     */\n    public function down()\n    {\n        Schema::dropIfExists('" +
                                tableName + "');\n    }\n}\n";
            // The counter is zero-padded to six digits. A seed taken at 00:00:09 gives 90, written
            // as 000090, so it still sorts before later times of day.
            FileHelper.CreateNewFile(
                projectSrc + "\\database\\migrations\\" + DateTime.Today.ToString("yyyy_MM_dd_") + _localSecond.ToString("D6") +
                "_create_" + tableName + "_table.php", migrationContent);
            // Advancing after the write gives the next file in this run a later prefix.
            _localSecond++;
        }

        private static void IncrementBuild(
            ModuleCollection moduleCollection,
            string projectSrc,
            Setting setting)
        {
            Debug.Log("2212");
            // Only New HasOne relations and New fields are collected. firstField holds the first
            // one found, and it names both the class (Add<First>To<Plural>Table) and the file.
            string smallHumpName = Helper.MakeSmallHump(moduleCollection.moduleObject.name);
            string moduleNamePlural = Helper.MakePlural(moduleCollection.moduleObject.name);
            string tableName = Helper.MakePlural(Helper.MakeSnakelike(smallHumpName));
            string rfs = "";
            string firstField = "";
            List<string> fnList = new List<string>();
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                moduleCollection.relationObjects.ForEach(ro =>
                {
                    // Only HasOne adds a column, so other relations neither name the file nor
                    // join the rollback list.
                    if (ro.build == Models.Build.BuildEnum.New && ro.type == Relation.TypeEnum.HasOne)
                    {
                        // A relation's aim module name is used as it stands, while a field name is
                        // first turned into big hump.
                        if (firstField.Length == 0) firstField = ro.aimModuleObject.name;
                        rfs += GetMigrationRelationString(ro);
                        fnList.Add(Helper.MakeSnakelike(ro.aimModuleObject.name) + "_id");
                    }
                });
            moduleCollection.fieldObjects
                .ForEach(fo =>
                {
                    if (fo.build == Models.Build.BuildEnum.New)
                    {
                        if (firstField.Length == 0) firstField = Helper.MakeBigHump(fo.name);
                        rfs += GetMigrationFieldString(fo.type, fo, moduleCollection.moduleObject);
                    }
                });
            // Names of all New fields are appended after the relation _id names, so the rollback
            // lists them in that order.
            GetMigrationFieldNameList(moduleCollection.fieldObjects).ForEach(s => { fnList.Add(s); });
            // When nothing new was found, no file is written and the counter is not advanced.
            if (firstField.Length == 0) return;
            string migrationContent = "<?php"
                                    + "\nuse App\\Models\\" + moduleCollection.moduleObject.name + ";"
                                    + "\nuse Illuminate\\Database\\Migrations\\Migration;"
                                    + "\nuse Illuminate\\Database\\Schema\\Blueprint;"
                                    + "\nuse Illuminate\\Support\\Facades\\Schema;"
                                    + "\n\nclass Add" + firstField + "To" + moduleNamePlural + "Table extends Migration"
                                    + "\n{\n    /**\n     * Run the migrations.\n     *\n     * @return void\n     */\n    public function up()\n    {\n        Schema::table('" +
                                      tableName + "', function (Blueprint $table) {\n            ";
            // The new columns sit where the create path puts its full column list.
            migrationContent += rfs;
            migrationContent += "\n//<------ migration↑"
                              + "\n        });"
                              + "\n    }\n\n    /**\n     * Reverse the migrations.\n     *\n     * @return void\n     */\n    public function down()\n    {\n        Schema::table('" +
                                tableName +
                                "', function (Blueprint $table) {\n            $table->dropColumn([";
            // Each name is wrapped in quotes with a trailing comma. For a_id and b this gives
            // dropColumn(['a_id', 'b', ]), which PHP accepts as an array literal.
            migrationContent += "'" + string.Join("', '", fnList) + "', ";
            migrationContent += "]);";
            migrationContent += "\n        });\n    }\n}\n";

            FileHelper.CreateNewFile(
                projectSrc +
                "\\database\\migrations\\" +
                DateTime.Today.ToString("yyyy_MM_dd_") +
                _localSecond.ToString("D6") +
                "_add_" + Helper.MakeSnakelike(firstField) +
                "_to_" + tableName +
                "_table.php", migrationContent);
            _localSecond++;
        }

        /// <summary>
        /// In RealRelation mode, only original New relations of BelongsToMany, HasOneThrough or
        /// HasManyThrough get a linking table. In other modes every original New relation gets one
        /// regardless of type, because those modes never add a HasOne _id column to the module's
        /// own table.
        /// </summary>
        private static void CreateRelationFile(
            Setting setting,
            List<RelationObject> relationObjects,
            string projectSrc)
        {
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                relationObjects.ForEach(ro =>
                {
                    // Only relations flagged original produce a file, and only when they are also
                    // marked New.
                    if (ro.original && ro.build == Models.Build.BuildEnum.New)
                        switch (ro.type)
                        {
                            case Relation.TypeEnum.BelongsToMany:
                                CreateRelationMiddleFile(ro, projectSrc);
                                break;
                            case Relation.TypeEnum.HasOneThrough:
                                CreateRelationMiddleFile(ro, projectSrc);
                                break;
                            case Relation.TypeEnum.HasManyThrough:
                                CreateRelationMiddleFile(ro, projectSrc);
                                break;
                        }
                });
            else
                relationObjects.ForEach(ro =>
                {
                    if (ro.original && ro.build == Models.Build.BuildEnum.New) CreateRelationMiddleFile(ro, projectSrc);
                });
        }

        /// <summary>
        /// Each New Storage field gets its own linking table to ResourceStorage. It is named from
        /// the module name plus the field name in big hump, and its description joins the module
        /// and field descriptions.
        /// </summary>
        private static void CreateFieldFile(ModuleObject moduleObject, List<FieldObject> fieldObjects,
            string projectSrc)
        {
            fieldObjects.ForEach(fo =>
            {
                if (fo.build == Models.Build.BuildEnum.New && fo.type == Field.TypeEnum.Storage)
                    CreateMiddleFile(moduleObject.name + Helper.MakeBigHump(fo.name),
                        "ResourceStorage", moduleObject.description + " " + fo.description,
                        "资源", projectSrc);
            });
        }

        /// <summary>
        /// Passes the owning module as the first side and the aim module as the second, with their
        /// descriptions in the same order.
        /// </summary>
        private static void CreateRelationMiddleFile(RelationObject relationObject, string projectSrc)
        {
            CreateMiddleFile(relationObject.moduleObject.name, relationObject.aimModuleObject.name,
                relationObject.moduleObject.description, relationObject.aimModuleObject.description, projectSrc);
        }

        private static void CreateMiddleFile(
            string name,
            string aimName,
            string description,
            string aimDescription,
            string projectSrc)
        {
            // The class name and table name both come from middleName, while the two _id columns
            // keep the order name, then aimName.
            string middleName = Helper.SortName(name, aimName);
            string createMiddleContent = "<?php"
                                       + "\n\nuse Illuminate\\Database\\Migrations\\Migration;"
                                       + "\nuse Illuminate\\Database\\Schema\\Blueprint;"
                                       + "\nuse Illuminate\\Support\\Facades\\Schema;" +
                                         "\n\nclass Create" + middleName + "Table extends Migration" +
                                         "\n{" +
                                         "\n    /**" +
                                         "\n     * Run the migrations." +
                                         "\n     *" +
                                         "\n     * @return void" +
                                         "\n     */" +
                                         "\n    public function up()" +
                                         "\n    {" +
                                         "\n        Schema::create('" + Helper.MakeSnakelike(middleName) +
                                         "', function (Blueprint $table) {" +
                                         "\n            $table->id();" +
                                         "\n            $table->bigInteger('" + Helper.MakeSnakelike(name) +
                                         "_id')->index()->comment('" + description?.Replace("'", "\\'") + " ID');" +
                                         "\n            $table->bigInteger('" + Helper.MakeSnakelike(aimName) +
                                         "_id')->index()->comment('" + aimDescription?.Replace("'", "\\'") + " ID');" +
                                         "\n            $table->timestamps();" +
                                         "\n            $table->softDeletes();" +
                                         "\n        });" +
                                         "\n    }" +
                                         "\n\n    /**" +
                                         "\n     * Reverse the migrations." +
                                         "\n     *" +
                                         "\n     * @return void" +
                                         "\n     */" +
                                         "\n    public function down()" +
                                         "\n    {" +
                                         "\n        Schema::dropIfExists('" + Helper.MakeSnakelike(middleName) +
                                         "');" +
                                         "\n    }" +
                                         "\n}\n";
            // Uses the same date-plus-counter prefix as the other migrations, then advances the
            // counter below.
            FileHelper.CreateNewFile(
                projectSrc + "\\database\\migrations\\" +
                DateTime.Today.ToString("yyyy_MM_dd_") + _localSecond.ToString("D6") +
                "_create_" + Helper.MakeSnakelike(middleName) +
                "_table.php", createMiddleContent);
            _localSecond++;
        }

        /// <summary>
        /// Only HasOne adds a column here: an indexed bigInteger &lt;aim&gt;_id defaulting to 0.
        /// Every other relation type returns an empty string.
        /// </summary>
        private static string GetMigrationRelationString(RelationObject relationObject)
        {
            if (relationObject.type == Relation.TypeEnum.HasOne)
                return "\n            $table->bigInteger('" + Helper.MakeSnakelike(relationObject.aimModuleObject.name) +
                       "_id')->index()->default(0)->comment('" + relationObject.aimModuleObject.description + " ID');";
            else return "";
        }

        /// <summary>
        /// Checks no build flag, so callers decide which fields to pass. Both callers pass fo.type
        /// as typeEnum.
        /// </summary>
        private static string GetMigrationFieldString(Field.TypeEnum typeEnum, FieldObject fieldObject,
            ModuleObject moduleObject)
        {
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:
                    return "\n            $table->integer('" + fieldObject.name + "')" +
                           "->default(0)->comment('" + fieldObject
                               .description + "');";
                case Field.TypeEnum.IntegerIndex:
                    return "\n            $table->integer('" + fieldObject.name
                                                             + "')" + "->default(0)" + "->index()->comment('" +
                                                             fieldObject.description
                                                             + "');";
                case Field.TypeEnum.String:
                    return "\n            $table->string('" + fieldObject.name + "')" +
                           "->default('')" + "->comment('" +
                           fieldObject.description + "');";
                case Field.TypeEnum.StringIndex:
                    return "\n            $table->string('" + fieldObject.name + "')"
                                                             + "->default('')" + "->index()->comment('" +
                                                             fieldObject.description +
                                                             "');";
                // The default refers to a constant on the model. A field status on module Order
                // gives default(Order::STATUS_CODE_NORMAL), so the model must define that
                // constant; the file's use App\Models\<Module> line makes the short name resolve.
                case Field.TypeEnum.TinyInteger:
                    return "\n            $table->tinyInteger('" + fieldObject.name + "')" +
                           "->default(" + moduleObject.name + "::" +
                           fieldObject.name.ToUpper() + "_CODE_NORMAL)" + "->index()->comment('" +
                           fieldObject
                               .description + "');";
                case Field.TypeEnum.Text:
                    return "\n            $table->text('" + fieldObject.name + "')" +
                           "->nullable()->comment('" + fieldObject
                               .description + "');";
                // Storage yields two columns, <name>_id and <name>_format. These match the two
                // names GetMigrationFieldNameList adds and the two keys in the factory.
                case Field.TypeEnum.Storage: return "\n            $table" + "->bigInteger('" +
                                                    fieldObject.name + "_id')" + "->default(0)->comment('" +
                                                    fieldObject.description + "');" +
                                                    "\n            $table" + "->string('" + fieldObject.name +
                                                    "_format')" + "->nullable()" + "->comment('" +
                                                    fieldObject.description +
                                                    " 格式');";
                case Field.TypeEnum.Decimal:
                    return "\n            $table->decimal('" + fieldObject.name + "', 20, 8)" +
                           "->default(0)->comment('" + fieldObject.description +
                           "');";
                case Field.TypeEnum.Datetime:
                    return "\n            $table->timestamp('" + fieldObject.name +
                           "')" + "->nullable()->comment('" + fieldObject.description + "');";
                case Field.TypeEnum.Array:
                    return "\n            $table->json('" + fieldObject.name + "')" +
                           "->default('{}')->comment('" + fieldObject.description +
                           "');";
                case Field.TypeEnum.Primary:
                    return "\n            $table->id('" + fieldObject.name + "')" +
                           "->comment('" + fieldObject.description + "');";
                // Timestamps and SoftDelete ignore the field name and use Laravel's fixed column
                // names.
                case Field.TypeEnum.Timestamps: return "\n            $table->timestamps();";
                case Field.TypeEnum.SoftDelete: return "\n            $table->softDeletes();";
                default: return "";
            }
        }

        /// <summary>
        /// Returns the column names of New fields, expanded the same way GetMigrationFieldString
        /// expands them: Storage gives two names, Timestamps gives created_at and updated_at, and
        /// SoftDelete gives deleted_at. Types without a case add nothing.
        /// </summary>
        private static List<string> GetMigrationFieldNameList(List<FieldObject> fieldObjects)
        {
            List<string> fnList = new List<string>();
            fieldObjects.ForEach(fieldObject =>
            {
                if (fieldObject.build == Models.Build.BuildEnum.New)
                    switch (fieldObject.type)
                    {
                        case Field.TypeEnum.Integer:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.IntegerIndex:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.String:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.StringIndex:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.TinyInteger:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Text:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Storage:
                            fnList.Add(fieldObject.name + "_id");
                            fnList.Add(fieldObject.name + "_format");
                            break;
                        case Field.TypeEnum.Decimal:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Datetime:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Array:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Primary:
                            fnList.Add(fieldObject.name);
                            break;
                        case Field.TypeEnum.Timestamps:
                            fnList.Add("created_at");
                            fnList.Add("updated_at");
                            break;
                        case Field.TypeEnum.SoftDelete: fnList.Add("deleted_at");
                            break;
                    }
            });
            return fnList;
        }
    }
}

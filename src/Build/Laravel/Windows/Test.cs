/*
 * Generates PHP test files for one module of a Laravel project by joining text templates and
 * writing them under the project's tests folder, using backslash paths. Build first derives the
 * module's name forms into static fields and records today's date. Every template method then
 * reads those fields, so Build must run before any of them, and each call replaces the previous
 * module's names. Files are written only for a full build or a module still marked UnBuild.
 * FullBuild writes four feature test files (get, store, update, delete) and one unit test file,
 * whose relation tests depend on the setting's relation mode.
 */
using Build.OS.Windows;
using Models;
using UnityEngine;

namespace Build.Laravel.Windows
{
    /// <summary>
    /// Holds no state apart from the static name and date fields. Those fields are shared by every
    /// template method, and the next Build call overwrites them.
    /// </summary>
    public static class Test
    {
        //模型名
        private static string bigHumpModuleName;
        /// <summary>
        /// Made from the big-hump name by Helper.MakeSmallHump. It names the PHP variables in the
        /// templates, such as $&lt;name&gt; and $&lt;name&gt;Data.
        /// </summary>
        private static string smallHumpModuleName;
        /// <summary>
        /// The plural of the raw module name. It names the feature test folder and namespace, and
        /// the Get, Store, Update and Delete class and file names.
        /// </summary>
        private static string bigHumpModuleNamePlural;
        //模型下划线名
        private static string snakelikeModuleName;
        /// <summary>
        /// The plural of the snake form. It forms plural test-method names and is the table name
        /// passed to assertDatabaseHas, assertDatabaseMissing and assertSoftDeleted.
        /// </summary>
        private static string snakelikeModuleNamePlural;
        //当前日期
        private static string todayDateTime;

        /**
         * 创建测试文件
         */
        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            // All five name fields are reassigned on each call, so the files for a module use only
            // names derived in that module's own Build.
            bigHumpModuleName = moduleCollection.moduleObject.name;
            smallHumpModuleName = Helper.MakeSmallHump(bigHumpModuleName);
            // Pluralized from the raw module name, not from the small-hump or snake form.
            bigHumpModuleNamePlural = Helper.MakePlural(moduleCollection.moduleObject.name);
            // The snake form is made from the small-hump form, and its plural from the snake form.
            // So the big-hump plural and the snake plural are pluralized separately and are not
            // derived from each other.
            snakelikeModuleName = Helper.MakeSnakelike(smallHumpModuleName);
            snakelikeModuleNamePlural = Helper.MakePlural(snakelikeModuleName);

            // The local date as four-digit year, two-digit month and two-digit day joined by
            // dashes. It is written into every @date tag and captured once, so all files from one
            // build share it.
            todayDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");

            // Modules already built are skipped unless fullBuild is set. For example, fullBuild
            // false with build other than UnBuild writes nothing and leaves any existing test
            // files in place.
            if (fullBuild || moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleCollection, setting, projectSrc);
            }
        }

        private static void FullBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // Feature files need only the module object. Unit files need the whole collection
            // because they read its relationObjects list.
            CreateFeatureFiles(moduleCollection.moduleObject, setting, projectSrc);
            // Runs after the feature files but does not depend on them. The two write to separate
            // folders, Feature\<plural> and Unit.
            CreateUnitFiles(moduleCollection, setting, projectSrc);

        }

        /**
         * 创建功能性测试文件
         */
        private static void CreateFeatureFiles(ModuleObject moduleObject, Setting setting, string projectSrc)
        {
            // 创建目录
            System.IO.Directory.CreateDirectory(projectSrc + @"\tests\Feature\" + bigHumpModuleNamePlural);

            // 创建获取数据测试文件
            var getContent = "<?php" +
                             "\n\nnamespace Tests\\Feature\\" + bigHumpModuleNamePlural + ";" +
                             "\n\nuse App\\Models\\" + bigHumpModuleName + ";" +
                             "\nuse Tests\\TestCase;" +

                             "\n\nclass Get" + bigHumpModuleNamePlural + "Test extends TestCase" + "\n{" +
                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 未登录用户无法查看" + moduleObject.description + "列表" +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function guests_cannot_get_" + snakelikeModuleNamePlural + "()" +
                             "\n    {" +
                             "\n        $this->withExceptionHandling();" +
                             "\n        create(" + bigHumpModuleName + "::class, [], 2);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".index'))" +
                             "\n            ->assertStatus(401);" +
                             "\n    }" +

                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 未登录用户无法查看" + moduleObject.description +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function guests_cannot_get_" + snakelikeModuleName + "()" +
                             "\n    {" +
                             "\n        $this->withExceptionHandling();" +
                             "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".show', $" + smallHumpModuleName + "->id))" +
                             "\n            ->assertStatus(401);" +
                             "\n    }" +

                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 未授权用户无法查看" + moduleObject.description + "列表" +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function unauthorized_users_cannot_get_" + snakelikeModuleNamePlural + "()" +
                             "\n    {" +
                             "\n        $this->signIn();" +
                             "\n" +
                             "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".index'))" +
                             "\n            ->assertStatus(200)" +
                             "\n            ->assertDontSee($" + smallHumpModuleName + "->id);" +
                             "\n    }" +

                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 未授权用户无法查看" + moduleObject.description +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function unauthorized_users_cannot_get_" + snakelikeModuleName + "()" +
                             "\n    {" +
                             "\n        $this->signIn()->withExceptionHandling();" +
                             "\n" +
                             "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".show', $" + smallHumpModuleName + "->id))" +
                             "\n            ->assertStatus(403);" +
                             "\n    }" +

                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 已授权用户可以查看" + moduleObject.description + "列表" +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function authorized_users_can_get_" + snakelikeModuleNamePlural + "()" +
                             "\n    {" +
                             "\n        $this->signIn();" +
                             "\n" +
                             "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class, ['user_id' => auth()->id()]);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".index'))" +
                             "\n            ->assertStatus(200)" +
                             "\n            ->assertSee($" + smallHumpModuleName + "->id);" +
                             "\n    }" +

                             "\n\n    /**" +
                             "\n     * @test" +
                             "\n     * @description 已授权用户可以查看" + moduleObject.description +
                             "\n     * @author " + setting.authorName +
                             "\n     * @date " + todayDateTime +
                             "\n     */" +
                             "\n    public function authorized_users_can_get_" + snakelikeModuleName + "()" +
                             "\n    {" +
                             "\n        $this->signIn();" +
                             "\n" +
                             "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class, ['user_id' => auth()->id()]);" +
                             "\n" +
                             "\n        $this->get(route('api.v1." + snakelikeModuleName + ".show', $" + smallHumpModuleName + "->id))" +
                             "\n            ->assertStatus(200);" +
                             "\n    }" +
                             "\n" +
                             "\n}" +
                             "\n";
            // The Get test file has six tests on the routes 'api.v1.<snake>.index' and '.show'.
            // Guests get 401 on both. A signed-in user sees 200 on index but not a record created
            // without their user_id, and gets 403 on that record's show. Records created with
            // user_id set to auth()->id() appear on index and return 200 on show. The path is
            // projectSrc\tests\Feature\<plural>\Get<plural>Test.php. The folder was created above,
            // so this write does not depend on it existing beforehand.
            FileHelper.CreateNewFile(projectSrc + @"\tests\Feature\" + bigHumpModuleNamePlural + @"\Get" + bigHumpModuleNamePlural + "Test.php", getContent);


            // 创建增加数据测试文件
            var storeContent = "<?php" +
                               "\n\nnamespace Tests\\Feature\\" + bigHumpModuleNamePlural + ";" +
                               "\n\nuse App\\Models\\" + bigHumpModuleName + ";" +
                               "\nuse Tests\\TestCase;" +

                               "\n\nclass Store" + bigHumpModuleNamePlural + "Test extends TestCase" + "\n{" +

                               "\n\n    /**" +
                               "\n     * @test" +
                               "\n     * @description 已登录用户可以创建" + moduleObject.description +
                               "\n     * @author " + setting.authorName +
                               "\n     * @date " + todayDateTime +
                               "\n     */" +
                               "\n    public function authorized_user_can_store_" + snakelikeModuleName + "()" +
                               "\n    {" +
                               "\n        $this->signIn();" +
                               "\n" +
                               "\n        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                               "\n" +
                               "\n        $this->post(route('api.v1." + snakelikeModuleName + ".store'), $" + smallHumpModuleName + "Data)" +
                               "\n                ->assertStatus(200);" +
                               "\n" +
                               "\n        // 加入或修改应正确数据" +
                               "\n        $missingData = [" +
                               "\n            'created_at' => $" + smallHumpModuleName + "Data['created_at']," +
                               "\n            'updated_at' => $" + smallHumpModuleName + "Data['updated_at']," +
                               "\n        ];" +
                               "\n        unset($" + smallHumpModuleName + "Data['created_at']);" +
                               "\n        unset($" + smallHumpModuleName + "Data['updated_at']);" +
                               "\n" +
                               "\n        $this->assertDatabaseHas('" + snakelikeModuleNamePlural + "', $" + smallHumpModuleName + "Data);" +
                               "\n        $this->assertDatabaseMissing('" + snakelikeModuleNamePlural + "', $missingData);" +
                               "\n" +
                               "\n    }" +

                               "\n\n    /**" +
                               "\n     * @test" +
                               "\n     * @description 未登录用户不能创建" + moduleObject.description +
                               "\n     * @author " + setting.authorName +
                               "\n     * @date " + todayDateTime +
                               "\n     */" +
                               "\n    public function guests_cannot_store_" + snakelikeModuleName + "()" +
                               "\n    {" +
                               "\n        $this->withExceptionHandling();" +
                               "\n" +
                               "\n        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                               "\n" +
                               "\n        $this->post(route('api.v1." + snakelikeModuleName + ".store'), $" + smallHumpModuleName + "Data)" +
                               "\n            ->assertStatus(401);" +
                               "\n    }" +

                               "\n\n//    /**" +
                               "\n//     * @test" +
                               "\n//     * @description content 是必填项" +
                               "\n//     * @author " + setting.authorName +
                               "\n//     * @date " + todayDateTime +
                               "\n//     */" +
                               "\n//    public function content_is_required_to_store_" + snakelikeModuleName + "()" +
                               "\n//    {" +
                               "\n//        $this->withExceptionHandling();" +
                               "\n//" +
                               "\n//        $this->signIn();" +
                               "\n//" +
                               "\n//        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                               "\n//        $" + smallHumpModuleName + "Data['content'] = null;" +
                               "\n//" +
                               "\n//        $this->post(route('api.v1." + snakelikeModuleName + ".store'), $" + smallHumpModuleName + "Data)->assertStatus(422);" +
                               "\n//    }" +

                               "\n    }" +
                               "\n    ";

            // The Store test file. A signed-in post of the model factory's definition() data must
            // return 200, and the table must then hold that data without created_at and
            // updated_at. No row may carry the factory's own timestamp pair. Guests posting the
            // same data get 401. A third test, requiring content, is emitted behind PHP //
            // markers, so it is present in the file but does not run.
            FileHelper.CreateNewFile(projectSrc + @"\tests\Feature\" + bigHumpModuleNamePlural + @"\Store" + bigHumpModuleNamePlural + "Test.php", storeContent);

            // 创建修改数据测试文件
            var updateContent = "<?php" +
                                "\n\nnamespace Tests\\Feature\\" + bigHumpModuleNamePlural + ";" +
                                "\n\nuse App\\Models\\" + bigHumpModuleName + ";" +
                                "\nuse Tests\\TestCase;" +

                                "\n\nclass Update" + bigHumpModuleNamePlural + "Test extends TestCase" + "\n{" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 已授权用户可以修改" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function authorized_user_can_update_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->signIn();" +
                                "\n" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                                "\n" +
                                "\n        $this->put(route('api.v1." + snakelikeModuleName + ".update', $" + smallHumpModuleName + "->id), $" + smallHumpModuleName + "Data)" +
                                "\n            ->assertStatus(200);" +
                                "\n    }" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 未登录用户不能修改" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function guests_cannot_update_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->withExceptionHandling();" +
                                "\n" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                                "\n" +
                                "\n        $this->put(route('api.v1." + snakelikeModuleName + ".update', $" + smallHumpModuleName + "->id), $" + smallHumpModuleName + "Data)" +
                                "\n            ->assertStatus(401);" +
                                "\n    }" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 未授权用户无法修改" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function unauthorized_user_cannot_update_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->withExceptionHandling();" +
                                "\n        $this->signIn();" +
                                "\n" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                                "\n" +
                                "\n        $this->put(route('api.v1." + snakelikeModuleName + ".update', $" + smallHumpModuleName + "->id), $" + smallHumpModuleName + "Data)" +
                                "\n            ->assertStatus(403);" +
                                "\n    }" +
                                "\n" +
                                "\n\n//    /**" +
                                "\n//     * @test" +
                                "\n//     * @description content 无法修改" +
                                "\n//     * @author " + setting.authorName +
                                "\n//     * @date " + todayDateTime +
                                "\n//     */" +
                                "\n//    public function " + snakelikeModuleName + "_cannot_update_content()" +
                                "\n//    {" +
                                "\n//        $this->withExceptionHandling();" +
                                "\n//" +
                                "\n//        $this->signIn();" +
                                "\n//" +
                                "\n//        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n//        $" + smallHumpModuleName + "Data = " + bigHumpModuleName + "::factory()->definition();" +
                                "\n//" +
                                "\n//        $this->put(route('api.v1." + snakelikeModuleName + ".update', $" + smallHumpModuleName + "->id), [" +
                                "\n//            'content'   => $" + smallHumpModuleName + "Data['content']," +
                                "\n//        ])->assertStatus(200)" +
                                "\n//            ->assertDontSee($" + smallHumpModuleName + "Data['content']);" +
                                "\n//    }" +
                                "\n}" +
                                "\n";

            // The Update test file puts factory data to 'api.v1.<snake>.update' with the created
            // record's id. The first test expects 200 for a signed-in user, the guest test expects
            // 401, and the third test expects 403 for a signed-in user with exception handling on.
            // A test that content cannot be changed is emitted commented out with //, so only
            // three tests run.
            FileHelper.CreateNewFile(projectSrc + @"\tests\Feature\" + bigHumpModuleNamePlural + @"\Update" + bigHumpModuleNamePlural + "Test.php", updateContent);

            // 创建删除数据测试文件
            var deleteContent = "<?php" +
                                "\n\nnamespace Tests\\Feature\\" + bigHumpModuleNamePlural + ";" +
                                "\n\nuse App\\Models\\" + bigHumpModuleName + ";" +
                                "\nuse Illuminate\\Foundation\\Testing\\RefreshDatabase;" +
                                "\nuse Illuminate\\Foundation\\Testing\\WithFaker;" +
                                "\nuse Tests\\TestCase;" +

                                "\n\nclass Delete" + bigHumpModuleNamePlural + "Test extends TestCase" + "\n{" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 未登录用户无法删除" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function guests_cannot_delete_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->withExceptionHandling();" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n" +
                                "\n        $this->delete(route('api.v1." + snakelikeModuleName + ".destroy', $" + smallHumpModuleName + "->id))" +
                                "\n            ->assertStatus(401);" +
                                "\n    }" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 未授权用户无法删除" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function unauthorized_users_cannot_delete_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->signIn()->withExceptionHandling();" +
                                "\n" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                                "\n" +
                                "\n        $this->delete(route('api.v1." + snakelikeModuleName + ".destroy', $" + smallHumpModuleName + "->id))" +
                                "\n            ->assertStatus(403);" +
                                "\n    }" +

                                "\n\n    /**" +
                                "\n     * @test" +
                                "\n     * @description 已登录用户可以删除" + moduleObject.description +
                                "\n     * @author " + setting.authorName +
                                "\n     * @date " + todayDateTime +
                                "\n     */" +
                                "\n    public function authorized_users_can_delete_" + snakelikeModuleName + "()" +
                                "\n    {" +
                                "\n        $this->signIn();" +
                                "\n" +
                                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class, ['user_id' => auth()->id()]);" +
                                "\n        $this->delete(route('api.v1." + snakelikeModuleName + ".destroy', $" + smallHumpModuleName + "->id))" +
                                "\n            ->assertStatus(200);" +
                                "\n        $this->assertSoftDeleted('" + snakelikeModuleNamePlural + "', ['id'=>$" + smallHumpModuleName + "->id]);" +
                                "\n    }" +
                                "\n}" +
                                "\n";

            // The Delete test file. Guests get 401 and a signed-in user deleting a record without
            // their user_id gets 403. For a record owned through user_id, the delete returns 200
            // and assertSoftDeleted must find the id in the plural snake table. Unlike the other
            // three templates, this one also imports RefreshDatabase and WithFaker.
            FileHelper.CreateNewFile(projectSrc + @"\tests\Feature\" + bigHumpModuleNamePlural + @"\Delete" + bigHumpModuleNamePlural + "Test.php", deleteContent);

        }

        /**
         * 创建单元测试文件
         */
        private static void CreateUnitFiles(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // Unit tests share one flat Unit folder, so the file is named after the singular
            // big-hump name: projectSrc\tests\Unit\<Name>Test.php. Directory.CreateDirectory also
            // creates any missing parent folders.
            System.IO.Directory.CreateDirectory(projectSrc + @"\tests\Unit\");

            // Only the class header is built here. Relation tests and the paginate test are
            // appended with +=, and the class's closing brace comes with the paginate test at the
            // end.
            var unitContent = "<?php" +
                              "\n\nnamespace Tests\\Unit;" +
                              "\n\nuse App\\Models\\" + bigHumpModuleName + ";" +
                              "\nuse Tests\\TestCase;" +

                              "\n\nclass " + bigHumpModuleName + "Test extends TestCase" + "\n{" +
                              "\n    ";
            // In RealRelation mode each relation type gets its own template, which asserts the
            // matching Eloquent relation class. In any other mode, such as the default
            // AllForMiddle, the six types collapse onto the two through-relation templates.
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
            {
                // Relations are appended in list order, one test per entry. An empty list adds
                // nothing, leaving only the paginate test.
                moduleCollection.relationObjects.ForEach((RelationObject ro) =>
                {
                    // A doc block comes before each generated method. In this mode the description
                    // is only the target module's name.
                    unitContent += "\n    /**" +
                                   "\n     * @test" +
                                   "\n     * @description " + ro.aimModuleObject.name +
                                   "\n     * @author " + setting.authorName +
                                   "\n     * @date " + todayDateTime +
                                   "\n     */";
                    // The target module's name is passed as is. Each generator derives its own
                    // snake, small-hump and plural forms from it.
                    switch (ro.type)
                    {
                        case Relation.TypeEnum.BelongsTo:
                            unitContent += GetRelationBelongsToTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasMany:
                            unitContent += GetRelationHasManyTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.BelongsToMany:
                            unitContent += GetRelationBelongsToManyTestString(ro.aimModuleObject.name);
                            break;
                        // HasOne uses its own generator, whose test name is plural but whose
                        // accessor call is singular.
                        case Relation.TypeEnum.HasOne:
                            unitContent += GetRelationHasOneTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasManyThrough:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasOneThrough:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                    }
                });
            }
            else
            {
                // The same walk over the relations as above, but the description also names the
                // relation type, because several types share one template here.
                moduleCollection.relationObjects.ForEach((RelationObject ro) =>
                {
                    unitContent += "\n    /**" +
                                   "\n     * @test" +
                                   "\n     * @description " + ro.aimModuleObject.name + " " + ro.type +
                                   "\n     * @author " + setting.authorName +
                                   "\n     * @date " + todayDateTime +
                                   "\n     */";
                    switch (ro.type)
                    {
                        // BelongsTo, HasOne and HasOneThrough all produce the has-one-through
                        // test. For example, a BelongsTo entry yields
                        // <snake>_has_one_through_<plural target snake>, which asserts a
                        // HasOneThrough relation and a count of 1.
                        case Relation.TypeEnum.BelongsTo:
                        case Relation.TypeEnum.HasOne:
                        case Relation.TypeEnum.HasOneThrough:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                        // HasMany, BelongsToMany and HasManyThrough all produce the
                        // has-many-through test, which creates and syncs five target records and
                        // expects a count of 5.
                        case Relation.TypeEnum.HasMany:
                        case Relation.TypeEnum.BelongsToMany:
                        case Relation.TypeEnum.HasManyThrough:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                    }
                });
            }

            // Appended after every relation test. It asserts that getList(request()) on a created
            // record returns a LengthAwarePaginator, then closes the class and ends the file with
            // blank lines.
            unitContent +=
                "\n    /**" +
                "\n     * @test" +
                "\n     * @description 分页查询" +
                "\n     * @author " + setting.authorName +
                "\n     * @date " + todayDateTime +
                "\n     */" +

                "\n    public function " + snakelikeModuleName + "_can_paginate()" +
                "\n    {" +
                "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                "\n        $this->assertInstanceOf('Illuminate\\Pagination\\LengthAwarePaginator', $" + smallHumpModuleName + "->getList(request()));" +
                "\n    }" +
                "\n}" +
                "\n\n";

            // Written after all appends, so the file holds the header, one test per relation, and
            // the paginate test.
            FileHelper.CreateNewFile(projectSrc + @"\tests\Unit\" + bigHumpModuleName + "Test.php", unitContent);
        }

        /**
         * 测试 belongsTo 关联
         */
        private static string GetRelationBelongsToTestString(string relationName)
        {
            // The generated test creates the target first, so that its id can fill the <target
            // snake>_id column of the new record. It then checks that the accessor returns a
            // BelongsTo and that the loaded target's id equals the created one. For a target whose
            // snake form is s, the column is s_id and the accessor is s().
            return "" +
                   "\n    public function " + snakelikeModuleName + "_belongs_to_" + Helper.MakeSnakelike(relationName) + "()" +
                   "\n    {" +
                   "\n        $" + Helper.MakeSmallHump(relationName) + " = create(" + relationName + "::class);" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class, ['" + Helper.MakeSnakelike(relationName) + "_id' => $" + Helper.MakeSmallHump(relationName) + "->id]);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\BelongsTo', $" + smallHumpModuleName + "->" + Helper.MakeSnakelike(relationName) + "());" +
                   "\n        $this->assertEquals($" + smallHumpModuleName + "->" + Helper.MakeSnakelike(relationName) + "->id, $" + Helper.MakeSmallHump(relationName) + "->id);" +
                   "\n    }";
        }

        /**
         * 测试 hasMany 关联
         */
        private static string GetRelationHasManyTestString(string relationName)
        {
            // The plural snake form is used both in the test name and as the accessor. Only the
            // relation class is checked; no related records are created.
            var pluralSnakelikeName = Helper.MakePlural(Helper.MakeSnakelike(relationName));
            return "" +
                   "\n    public function " + snakelikeModuleName + "_has_many_" + pluralSnakelikeName + "()" +
                   "\n    {" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\HasMany', $" + smallHumpModuleName + "->" + pluralSnakelikeName + "());" +
                   "\n    }";
        }

        /**
         * 测试 belongsToMany 关联
         */
        private static string GetRelationBelongsToManyTestString(string relationName)
        {
            // Built like the HasMany test, with the plural snake form as both name suffix and
            // accessor. Only the BelongsToMany class is asserted.
            var pluralSnakelikeName = Helper.MakePlural(Helper.MakeSnakelike(relationName));
            return "" +
                   "\n    public function " + snakelikeModuleName + "_belongs_to_many_" + pluralSnakelikeName + "()" +
                   "\n    {" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\BelongsToMany', $" + smallHumpModuleName + "->" + pluralSnakelikeName + "());" +
                   "\n    }";
        }

        /**
         * 测试 has one 关联
         */
        private static string GetRelationHasOneTestString(string relationName)
        {
            // The test name uses the plural snake form, but the accessor uses the singular snake
            // form. For a target snake form s, the generated method is <module
            // snake>_has_one_<plural of s> and it calls ->s().
            var snakelikeName = Helper.MakeSnakelike(relationName);
            var pluralSnakelikeName = Helper.MakePlural(snakelikeName);
            return "" +
                   "\n    public function " + snakelikeModuleName + "_has_one_" + pluralSnakelikeName + "()" +
                   "\n    {" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\HasOne', $" + smallHumpModuleName + "->" + snakelikeName + "());" +
                   "\n    }";
        }

        /**
         * 测试 has many through 关联
         */
        private static string GetRelationHasManyThroughTestString(string relationName)
        {
            // pluralName, the plural small-hump form, only names the PHP variable that holds the
            // created records. The accessor and test name use the plural snake form.
            var pluralName = Helper.MakePlural(Helper.MakeSmallHump(relationName));
            var snakelikeName = Helper.MakeSnakelike(relationName);
            var pluralSnakelikeName = Helper.MakePlural(snakelikeName);
            // The generated test creates five target records through the fully qualified
            // \App\Models class and links them with middleSync on the module record. It then
            // expects the accessor's count to be 5, so the 5 in create and the 5 in assertEquals
            // must change together.
            return "" +
                   "\n    public function " + snakelikeModuleName + "_has_many_through_" + pluralSnakelikeName + "()" +
                   "\n    {" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\HasManyThrough', $" + smallHumpModuleName + "->" + pluralSnakelikeName + "());" +
                   "\n        $" + pluralName + " = create(\\App\\Models\\" + relationName + "::class, [], 5);" +
                   "\n        $" + smallHumpModuleName + "->middleSync($" + pluralName + ");" +
                   "\n        $this->assertEquals($" + smallHumpModuleName + "->" + pluralSnakelikeName + "->count(), 5);" +
                   "\n    }";
        }

        /**
         * 测试 has one through 关联
         */
        private static string GetRelationHasOneThroughTestString(string relationName)
        {
            // Only one target record is created and synced, held in the small-hump variable, so
            // the generated count assertion expects 1.
            var smallHumpName = Helper.MakeSmallHump(relationName);
            var snakelikeName = Helper.MakeSnakelike(relationName);
            var pluralSnakelikeName = Helper.MakePlural(snakelikeName);
            // The method name uses the plural snake form. The type assertion calls the snake
            // accessor, and the count assertion reads the same snake property.
            return "" +
                   "\n    public function " + snakelikeModuleName + "_has_one_through_" + pluralSnakelikeName + "()" +
                   "\n    {" +
                   "\n        $" + smallHumpModuleName + " = create(" + bigHumpModuleName + "::class);" +
                   "\n        $this->assertInstanceOf('Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough', $" + smallHumpModuleName + "->" + snakelikeName + "());" +
                   "\n        $" + smallHumpName + " = create(\\App\\Models\\" + relationName + "::class);" +
                   "\n        $" + smallHumpModuleName + "->middleSync($" + smallHumpName + ");" +
                   "\n        $this->assertEquals($" + smallHumpModuleName + "->" + snakelikeName + "->count(), 1);" +
                   "\n    }";
        }
    }
}

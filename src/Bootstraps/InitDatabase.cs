/*
 * Builds the local SQLite schema when the Unity component starts. Start opens one SqLiteHelp,
 * creates the projects, modules, fields, relations and settings tables in that order, and then
 * closes the connection. Each table is described by two dictionaries handed to CreateTable: column
 * name to column type, and column name to default value. Settings is the only table that is also
 * seeded. It gets one row of authoring defaults plus a JSON list of default fields.
 */
using System.Collections.Generic;
using Models;
using UnityEngine;

namespace Bootstraps
{
    public class InitDatabase : MonoBehaviour
    {

        /// <summary>
        /// Created in Start and shared by every Create*Table method. Those methods work only
        /// between its construction and CloseSqlConnection, so they must all be called inside that
        /// window.
        /// </summary>
        private SqLiteHelp _sqLiteHelp;

        // Use this for initialization
        private void Start()
        {
            _sqLiteHelp = new SqLiteHelp();

            // None of the column lists declares a link between tables. Foreign-key-like columns
            // are plain integers, so the order matters only because settings, created last, also
            // inserts a row.
            CreateProjectsTable();
            CreateModulesTable();
            CreateFieldsTable();
            CreateRelationsTable();
            CreateSettingsTable();
            
            // Closing here means any table method added later must be called above this line, or
            // it will run without an open connection.
            _sqLiteHelp.CloseSqlConnection();
        }

        /**
         * 创建项目表
         */
        private void CreateProjectsTable()
        {
            var columns = new Dictionary<string, SqLiteHelp.FieldTypeEnum>
            {
                { "id", SqLiteHelp.FieldTypeEnum.Primary },
                { "name", SqLiteHelp.FieldTypeEnum.String },
                { "build", SqLiteHelp.FieldTypeEnum.String },
                { "src", SqLiteHelp.FieldTypeEnum.String },
            };
            // The keys in the constraint dictionary are column names, and their values are
            // column defaults. A new project starts as UnBuild with an empty src.
            var constraints = new Dictionary<string, string>
            {
                { "build", Project.BuildEnum.UnBuild.ToString()},
                { "src", ""},
            };
            _sqLiteHelp.CreateTable("projects", columns, constraints);
        }

        /**
         * 创建模型表
         */
        private void CreateModulesTable()
        {
            // A module row points at its project through project_id, stored as a plain Integer
            // column. Description uses the Text type rather than String.
            var columns = new Dictionary<string, SqLiteHelp.FieldTypeEnum>
            {
                { "id", SqLiteHelp.FieldTypeEnum.Primary },
                { "name", SqLiteHelp.FieldTypeEnum.String },
                { "description", SqLiteHelp.FieldTypeEnum.Text },
                { "project_id", SqLiteHelp.FieldTypeEnum.Integer },
                { "build", SqLiteHelp.FieldTypeEnum.String },
            };
            var constraints = new Dictionary<string, string>
            {
                { "build", Module.BuildEnum.UnBuild.ToString()}
            };
            _sqLiteHelp.CreateTable("modules", columns, constraints);
        }

        /**
         * 创建字段表
         */
        private void CreateFieldsTable()
        {
            // A field row points at its module through module_id. Its type is kept as a String
            // column, not an enum column.
            var columns = new Dictionary<string, SqLiteHelp.FieldTypeEnum>
            {
                { "id", SqLiteHelp.FieldTypeEnum.Primary },
                { "name", SqLiteHelp.FieldTypeEnum.String },
                { "description", SqLiteHelp.FieldTypeEnum.Text },
                { "module_id", SqLiteHelp.FieldTypeEnum.Integer },
                { "type", SqLiteHelp.FieldTypeEnum.String },
                { "build", SqLiteHelp.FieldTypeEnum.String },
            };
            var constraints = new Dictionary<string, string>
            {
                { "build", Field.BuildEnum.UnBuild.ToString()},
            };
            _sqLiteHelp.CreateTable("fields", columns, constraints);
        }

        /**
         * 创建关系表
         */
        private void CreateRelationsTable()
        {
            // A relation row joins module_id to aim_module_id inside project_id. The relation kind
            // is stored as a String in type.
            var columns = new Dictionary<string, SqLiteHelp.FieldTypeEnum>
            {
                { "id", SqLiteHelp.FieldTypeEnum.Primary },
                { "project_id", SqLiteHelp.FieldTypeEnum.Integer },
                { "module_id", SqLiteHelp.FieldTypeEnum.Integer },
                { "aim_module_id", SqLiteHelp.FieldTypeEnum.Integer },
                { "type", SqLiteHelp.FieldTypeEnum.String },
                { "build", SqLiteHelp.FieldTypeEnum.String },
            };
            var constraints = new Dictionary<string, string>
            {
                { "build", Relation.BuildEnum.UnBuild.ToString()}
            };
            _sqLiteHelp.CreateTable("relations", columns, constraints);
        }

        /**
         * 创建设置表
         */
        private void CreateSettingsTable()
        {
            var columns = new Dictionary<string, SqLiteHelp.FieldTypeEnum>
            {
                { "id", SqLiteHelp.FieldTypeEnum.Primary },
                { "author_name", SqLiteHelp.FieldTypeEnum.String },
                { "program_language", SqLiteHelp.FieldTypeEnum.String },
                { "module_relation_type", SqLiteHelp.FieldTypeEnum.String },
                { "default_fields", SqLiteHelp.FieldTypeEnum.Array },
            };
            // An empty constraint set, so no column of settings gets a default. Every value comes
            // from the seed row below.
            var constraints = new Dictionary<string, string>
            {
            };
            // The seed row is inserted only when CreateTable returns non-null. On a null result
            // Insert is never reached.
            if (_sqLiteHelp.CreateTable("settings", columns, constraints) != null)
            {
                // Five default fields with ids 1 to 5: primary key, status, admin remark,
                // timestamps and soft delete. Each has its type from Field.TypeEnum.
                var defaultFieldsObject = new FieldObject[] {
                    new FieldObject(){id = 1, name = "id", description = "主键", type = Field.TypeEnum.Primary},
                    new FieldObject(){id = 2, name = "status", description = "状态", type = Field.TypeEnum.TinyInteger},
                    new FieldObject(){id = 3, name = "admin_remark", description = "管理员备注", type = Field.TypeEnum.Text},
                    new FieldObject(){id = 4, name = "timestamps", description = "创建日期 & 更新日期", type = Field.TypeEnum.Timestamps},
                    new FieldObject(){id = 5, name = "deleted_at", description = "软删除", type = Field.TypeEnum.SoftDelete},
                };
                // Unity's JsonUtility does not serialize a bare array at the top level. The array
                // is therefore wrapped in FieldsObject, and that object's JSON text is stored in
                // the Array-typed default_fields column.
                var defaultFieldsString = JsonUtility.ToJson(new FieldsObject {fieldObjects = defaultFieldsObject});

                // No id is given, so the primary key is left to the table. The enum values are
                // stored as their member names through ToString, for example Laravel and
                // AllForMiddle.
                var columnsValue = new Dictionary<string, string>
                {
                    { "author_name", "please edit at ggt setting" },
                    { "program_language", Setting.ProgramLanguageEnum.Laravel.ToString() },
                    { "module_relation_type", Setting.ModuleRelationTypeEnum.AllForMiddle.ToString() },
                    { "default_fields", defaultFieldsString },
                };
                _sqLiteHelp.Insert("settings", columnsValue);
            }
        }
    }
}

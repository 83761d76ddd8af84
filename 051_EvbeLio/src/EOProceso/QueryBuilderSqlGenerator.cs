/*
 * Turns a tree of rule groups into a SQL WHERE fragment, adding each value as a parameter to the
 * caller's list instead of writing it into the text. ProcesarGrupo recurses through nested groups,
 * ProcesarRegla writes one comparison and ObtenerValor converts the rule's JSON value by its
 * declared type. Parameter names come from the list's current count, so one list must be passed
 * through the whole tree.
 */
using Newtonsoft.Json.Linq;
using EvbeLio.EO.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace EOProceso
{
    public static class QueryBuilderSqlGenerator
    {
        public static string GenerarWhereClause(QueryRuleGroup group, string sConcadenar, List<DbParameter> parametros)
        {
            return ProcesarGrupo(group, sConcadenar, parametros);
        }

        /// <summary>
        /// Elements with a rules key are nested groups and are wrapped in parentheses; every other
        /// element is read as a single rule. A Condition of OR, in any letter case, joins with OR,
        /// and any other value joins with AND. An empty Rules list gives an empty string.
        /// </summary>
        private static string ProcesarGrupo(QueryRuleGroup grupo, string sConcadenar, List<DbParameter> parametros)
        {
            var condiciones = new List<string>();

            foreach (var elemento in grupo.Rules)
            {
                if (elemento is JObject jObj && jObj["rules"] != null)
                {
                    var grupoAnidado = jObj.ToObject<QueryRuleGroup>();
                    var grupoSql = ProcesarGrupo(grupoAnidado, sConcadenar, parametros);
                    condiciones.Add($"({grupoSql})");
                }
                else
                {
                    var regla = ((JObject)elemento).ToObject<QueryRule>();
                    var reglaSql = ProcesarRegla(regla, sConcadenar, parametros);
                    condiciones.Add(reglaSql);
                }
            }

            var condicion = string.Equals(grupo.Condition, "OR", StringComparison.OrdinalIgnoreCase) ? "OR" : "AND";
            return string.Join($" {condicion} ", condiciones);
        }

        public static string ProcesarRegla(QueryRule regla, string sConcadenar, List<DbParameter> parametros)
        {
            var campo = regla.Field // nombre sin alias
                ;
            // Field names must start with a letter or underscore and contain only letters, digits,
            // underscores and dots, so a qualified name like T.CAMPO passes. The check is skipped
            // for an empty field.
            if (!string.IsNullOrEmpty(campo) && !Regex.IsMatch(campo, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                throw new NotSupportedException($"Campo no válido: {campo}");
            var op = regla.Operator;
            var type = regla.Type;

            object valor = (op == "is_null" || op == "is_not_null") ? null : ObtenerValor(regla);
            // Names run p0, p1 and so on by list position: the first rule gets p0 and the next p1.
            // Null checks add no parameter, so they leave the count unchanged. The prefix is a
            // colon when the concatenation operator is || and @ otherwise, while the parameter is
            // always a SqlParameter with the bare name.
            string paramName = "p" + parametros.Count;
            string paramRef = sConcadenar == "||" ? ":" + paramName : "@" + paramName;

            string sql;
            bool esTexto = type == "string";

            // Text rules lower both sides, so equal, not_equal and the LIKE forms ignore case.
            // Example: field NOMBRE, contains, + and an empty list give LOWER(NOMBRE) LIKE '%' +
            // LOWER(@p0) + '%'.
            var campoComparacion = esTexto ? $"LOWER({campo})" : campo;
            var paramComparacion = esTexto ? $"LOWER({paramRef})" : paramRef;

            switch (op)
            {
                case "equal":
                    sql = $"{campoComparacion} = {paramComparacion}";
                    break;
                case "not_equal":
                    sql = $"{campoComparacion} <> {paramComparacion}";
                    break;
                case "contains":
                    sql = $"{campoComparacion} LIKE '%' {sConcadenar} {paramComparacion} {sConcadenar} '%'";
                    break;
                case "begins_with":
                    sql = $"{campoComparacion} LIKE {paramComparacion} {sConcadenar} '%'";
                    break;
                case "ends_with":
                    sql = $"{campoComparacion} LIKE '%' {sConcadenar} {paramComparacion}";
                    break;
                // The ordering operators compare the raw field and parameter, without LOWER.
                case "less":
                    sql = $"{campo} < {paramRef}";
                    break;
                case "greater":
                    sql = $"{campo} > {paramRef}";
                    break;
                case "less_or_equal":
                    sql = $"{campo} <= {paramRef}";
                    break;
                case "greater_or_equal":
                    sql = $"{campo} >= {paramRef}";
                    break;
                case "is_null":
                    sql = $"{campo} IS NULL";
                    return sql; // No parámetro
                case "is_not_null":
                    sql = $"{campo} IS NOT NULL";
                    return sql;
                default:
                    throw new NotSupportedException($"Operador no soportado: {op}");
            }

            // A null value is sent as DBNull.
            var param = new SqlParameter(paramName, valor ?? DBNull.Value);
            parametros.Add(param);
            return sql;
        }

        /// <summary>
        /// Reads the JSON value as the CLR type named by Type; any other type, including string and
        /// the empty type, is read as a string.
        /// </summary>
        public static object ObtenerValor(QueryRule regla)
        {
            var tipo = regla.Type;
            JToken jToken = regla.Value;

            switch (tipo)
            {
                case "integer":
                    return jToken.Value<int>();
                case "double":
                    return jToken.Value<double>();
                case "decimal":
                    return jToken.Value<decimal>();
                case "boolean":
                    return jToken.Value<bool>();
                case "date":
                    return jToken.Value<DateTime>();
                default:
                    return jToken.Value<string>(); // por defecto string
            }
        }
    }
}

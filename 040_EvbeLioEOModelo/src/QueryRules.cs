/*
 * QueryRuleGroup joins rules under a Condition, and QueryRule holds one field, operator and JSON
 * value. ParametroConsulta pairs a condition string with DbParameter values.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Data.Common;

namespace EvbeLio.EO.Modelo
{

    public abstract class RuleBase
    {
    }
    public class QueryRuleGroup : RuleBase
    {
        public string Condition { get; set; }
        /// <summary>
        /// List&lt;object&gt; lets a group hold QueryRule items and nested groups alike, since
        /// QueryRule does not derive from RuleBase.
        /// </summary>
        public List<object> Rules { get; set; }
    }

    public class QueryRule
    {
        public string Id { get; set; }
        public string Field { get; set; }
        public string Type { get; set; }
        public string Operator { get; set; }
        public JToken Value { get; set; }
    }

    public class ParametroConsulta
    {
        public string Condition { get; set; }
        public List<DbParameter> parametros { get; set; }
        public string Esgrupo { get; set; }
    }
}

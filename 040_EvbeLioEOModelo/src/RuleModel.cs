/*
 * RuleModel is one recursive type that can hold a condition with nested rules or a single field,
 * operator and value. modArbol repeats eight of Dependencia's fields, including CODPADRE and
 * NIVEL.
 */
using System.Collections.Generic;

namespace EvbeLio.EO.Modelo
{
    public class RuleModel
    {
        public string condition { get; set; }
        public List<RuleModel> rules { get; set; }
        public string field { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword operator serve as the property name, which is operator
        /// without the prefix.
        /// </summary>
        public string @operator { get; set; }
        public object value { get; set; }
        public string type { get; set; }
    }
    public class modArbol
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODPADRE { get; set; }
        public decimal NIVEL { get; set; }
        public string ESGRUPO { get; set; }
        public string ACTIVA { get; set; }
        public string CODALTERNO { get; set; }
        public string CODESTRUCTURA { get; set; }
    }
}

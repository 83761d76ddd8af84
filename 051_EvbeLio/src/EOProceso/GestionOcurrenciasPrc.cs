/*
 * Builds the JSON list of filterable fields offered to a rule editor. Each row of the
 * FILTROESTRUCTURA filter parameters becomes one entry with an id, a label, a type and its allowed
 * operators. The type and operator names match the ones QueryBuilderSqlGenerator turns back into
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.BD;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EOProceso
{
    public class GestionOcurrenciasPrc : EVROLIN.HG.Proceso.BasePrc
    {
        public GestionOcurrenciasPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD) { }

        public string ParametrosFiltro()
        {         
         
            List<object> variablesFiltro = new List<object>();
            var ubRR = new UtilHGBD(Motor);
            // Label used in place of the stored description when the field is CODALTERNO.
            var codigoAlterno = ubRR.ObtenerEtiqueta("EODependenciaCodAlterno");

            using (var bdAT = new EstructuraBD(Motor))
            {
                var tblFTR = bdAT.ParametrosFiltro("FILTROESTRUCTURA");
                foreach(DataRow fila in tblFTR.Rows)
                {                    
                    var TipoDato = fila["TIPODATO"].ToString();
                    // TIPODATO C gets text operators and type string, and N gets numeric
                    // comparisons and type integer. Anything else gets only equal and an empty
                    // type, which ObtenerValor reads as a string.
                    var operaciones = TipoDato == "C" ? new string[] { "equal", "contains", "begins_with", "ends_with" } :
                    TipoDato == "N" ? new string[] { "less", "greater", "equal" } :
                    new string[] { "equal" };
                    variablesFiltro.Add(new {
                        id = fila["CODIGOCAMPO"].ToString(),
                        label = fila["CODIGOCAMPO"].ToString().Equals("CODALTERNO") ? codigoAlterno : fila["DESCRIPCIONCAMPO"].ToString(),
                        type = TipoDato == "C" ? "string" :  TipoDato == "N" ? "integer" : "",
                        operators = operaciones
                    });              
                }                
            }
            return JsonConvert.SerializeObject(variablesFiltro.ToArray());
        }
    }
}

/*
 * Holds one Estructura record plus two NotMapped members, a DataTable and a string-to-bool
 * dictionary. Mappers that honour that annotation leave both out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.EO.Modelo
{
    public class Estructura_MEO
    {
        public string CODESTRUCTURA { get; set; }
        public string CODIGO { get; set; }
        public string DESCRIPCION { get; set; }
        /// <summary>
        /// CODTIPO, CODARBOL and PRESUPUESTO are non-nullable decimals, so an unset value reads as
        /// 0 rather than null.
        /// </summary>
        public decimal CODTIPO { get; set; }
        public decimal CODARBOL { get; set; }
        public string ESTADO { get; set; }
        public string CODALTERNO { get; set; }
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal PRESUPUESTO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public string OBSERVACIONES { get; set; }

        [NotMapped]
        public DataTable TbEstructura { get; set; }

        /// <summary>
        /// Starts empty rather than null, so entries can be added to a new instance directly.
        /// </summary>
        [NotMapped]
        public Dictionary<string, bool> EtiquetaObligatorios { get; set; } = new Dictionary<string, bool>();
    }
}

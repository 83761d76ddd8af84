/*
 * Gathers a transfer's data: start date, branch, cost centre, administrative act type, date and
 * number, notes, employee and ocurrencia codes, contracting level, selection and state.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class DatosTraslado_M
    {
        public DateTime FECHAINI { get; set; }
        public decimal CODSUCURSAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public decimal? CODACTOADMINTIPO { get; set; }
        public DateTime FECHAACTOADMIN { get; set; }
        public string ACTOADMINNNUMERO { get; set; }
        public string OBS { get; set; }
        /// <summary>
        /// Here CODEMPLEADO and the ocurrencia codes are strings, while other models in this
        /// namespace keep such codes as decimal.
        /// </summary>
        public string CODEMPLEADO { get; set; }
        public string CODOCURRENCIA { get; set; }
        public string CODOCURRENCIAHISTORIA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public string SELECCION { get; set; }
        public decimal CODESTADOOCURRENCIA { get; set; }
    }
}

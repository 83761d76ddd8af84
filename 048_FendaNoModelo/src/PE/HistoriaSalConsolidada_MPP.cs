/*
 * Holds one consolidated salary row: a period, a concept given by code, name and type, its amount
 * and basic value, a state code, and creation and change audit fields. Unlike the labour
 * counterpart, FECHAFIN is required here while both audit dates are nullable.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class HistoriaSalConsolidada_MPP
    {
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal BASICO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public string TIPO { get; set; }
        public decimal CODESTADOHISTORIASAL { get; set; }
        public string USUARIOCREACION { get; set; }
        public string CODCONEXIONCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public string CODCONEXIONMODIFICACION { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
    }
}

/*
 * Holds one flat record about an occurrence's characteristic. It carries the occurrence and
 * characteristic codes, three employee roles (each as a decimal code and a name string), dates,
 * dependency and location text, previous-novelty details and appointment details. It has no
 * behaviour: every member is a plain auto-property filled by whoever builds it.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class CaracteristicaOcurrencia_E
    {
        public decimal CODCARACTERISTICAOCURRENCIA { get; set; }
        public decimal CODOCURRENCIA { get; set; }
        public string EMPLEADOTITULAR { get; set; }
        public string EMPLEADOREFERENCIA { get; set; }
        public string EMPLEADOENCARGADO { get; set; }
        /// <summary>
        /// Nullable here, unlike FECHAINICIAL in CaracteristicaOcurrencia_MEO and
        /// CaracteristicaOcurrencia_VEO, where an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public DateTime? FECHAACTUALIZACION { get; set; }
        /// <summary>
        /// Decimal codes default to 0 when unset, so 0 rather than null marks a missing employee,
        /// while the matching name strings default to null.
        /// </summary>
        public decimal CODEMPLEADOTITULAR { get; set; }
        public decimal CODEMPLEADOREFERENCIA { get; set; }
        public decimal CODEMPLEADOENCARGADO { get; set; }
        public decimal NUMVINCULACIONENCARGADA { get; set; }
        /// <summary>
        /// Kept as a string; CaracteristicaOcurrencia_MEO pairs it with an unmapped bool CHECK
        /// property.
        /// </summary>
        public string VACANTEDEFINITIVACONTINUIDAD { get; set; }
        public string VACANTETEMPORALPRORROGA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string DEPENDENCIACOMPLETA { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string LOCALIDAD { get; set; }
        public string DANE { get; set; }
        public string SEDE { get; set; }
        public string JORNADA { get; set; }
        public string NIVEL { get; set; }
        public string AREA { get; set; }
        public string PERFIL { get; set; }
        public string TIPONOVEDAD { get; set; }
        public DateTime? FECHAINIANTERIOR { get; set; }
        public DateTime? FECHAFINANTERIOR { get; set; }
        public string NOVEDADANTERIOR { get; set; }
        public DateTime? INICIONOMBRAMIENTO { get; set; }
        public DateTime? FECHAFINNOMBRAMIENTO { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string MOTIVOOCURRENCIA { get; set; }
    }
}

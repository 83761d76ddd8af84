/*
 * Read-side shape of an occurrence characteristic that pairs each employee code with a name
 * string. It adds dependency, location, site, shift, level, area and profile text, plus
 * previous-novelty and appointment details. It declares the same property names as
 * CaracteristicaOcurrencia_E with the same types, except FECHAINICIAL, which is non-nullable here.
 * Nothing is computed; every member is a plain auto-property.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class CaracteristicaOcurrencia_VEO
    {
        public decimal CODCARACTERISTICAOCURRENCIA { get; set; }
        public decimal CODOCURRENCIA { get; set; }
        public string VACANTEDEFINITIVACONTINUIDAD { get; set; }
        public string VACANTETEMPORALPRORROGA { get; set; }
        public string EMPLEADOTITULAR { get; set; }
        public string EMPLEADOREFERENCIA { get; set; }
        public string EMPLEADOENCARGADO { get; set; }
        /// <summary>
        /// Non-nullable, so copying into CaracteristicaOcurrencia_E needs no check, but copying
        /// from it requires handling a null start date first.
        /// </summary>
        public DateTime FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public DateTime? FECHAACTUALIZACION { get; set; }
        public decimal CODEMPLEADOTITULAR { get; set; }
        public decimal CODEMPLEADOREFERENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string DEPENDENCIACOMPLETA { get; set; }
        /// <summary>
        /// An ordinary property here, whereas CaracteristicaOcurrencia_MEO marks the same code
        /// NotMapped.
        /// </summary>
        public decimal CODEMPLEADOENCARGADO { get; set; }
        public decimal NUMVINCULACIONENCARGADA { get; set; }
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

/*
 * Gathers one employee's placement details: dependency, link state, locality, institution, site,
 * company position and grade, contract level, function, educational area, scheme code, and eight
 * bool condition flags.
 */
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class TrasladoInformacionEmpleado_M
    {
        public decimal CODEMPLEADO { get; set; }

        public string EMPLEADO { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string DEPENDENCIA { get; set; }

        public decimal CODVINCULACIONESTADO { get; set; }

        public string VINCULACIONESTADO { get; set; }

        public string CODLOCALIDAD { get; set; }

        public string LOCALIDAD { get; set; }

        public string INSTITUCION { get; set; }

        public string SEDE { get; set; }

        public string CODCARGOEMPRESA { get; set; }

        public string GRADO { get; set; }

        public string CARGOEMPRESA { get; set; }

        public string ENCARGO { get; set; }

        public decimal CODNIVELCONTRATACION { get; set; }

        public string NIVELCONTRATACION { get; set; }


        /// <summary>
        /// CODFUNCION is the only nullable code here. In the other decimal codes, 0 cannot be told
        /// apart from a value that was never set.
        /// </summary>
        public decimal? CODFUNCION { get; set; }

        public string FUNCION { get; set; }

        public string AREAEDUCATIVA { get; set; }

        /// <summary>
        /// CODESQUEMA has no matching text property, unlike most codes in this class.
        /// </summary>
        public decimal CODESQUEMA { get; set; }

        /// <summary>
        /// Each of the eight flags defaults to false, so a flag that is never assigned reads as
        /// false.
        /// </summary>
        public bool ESSALUD { get; set; }

        public bool ESAMENAZA { get; set; }

        public bool ESSINASIGNACION { get; set; }

        public bool EXCEDENTEDEPARAMETRO { get; set; }

        public bool REUBESPECIALIDAD { get; set; }

        public bool ESREINTEGRO { get; set; }

        public bool CONVIVENCIA { get; set; }

        public bool NECESIDADESSER { get; set; }
    }
}

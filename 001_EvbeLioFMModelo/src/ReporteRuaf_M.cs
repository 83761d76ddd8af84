using EvbeLio.PE.Modelo;
using EvbeLio.SS.Modelo;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using PensionadoRUAF_MPE = FendaNo.Modelo.Particular.PE.PensionadoRUAF_MPE;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Filtro e información del reporte RUAF.
    /// </summary>
    [NotMapped]
    public class ReporteRuaf_M : Afiliado_MFM
    {
        /// <summary>
        /// Obtiene o establece el código del funcionario.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de documento.
        /// </summary>
        public string TIPODOCUMENTO { get; set; }

        /// <summary>
        /// Obtiene o establece el código del departamento de nacimiento.
        /// </summary>
        public decimal CODDEPARTAMENTONACIMIENTO { get; set; }

        /// <summary>
        /// Obtiene o establece el departamento de nacimiento.
        /// </summary>
        public string DEPARTAMENTONACIMIENTO { get; set; }

        /// <summary>
        /// Obtiene o establece el código del departamento de residencia.
        /// </summary>
        public decimal CODDEPARTAMENTORESIDENCIA { get; set; }

        /// <summary>
        /// Obtiene o establece el departamento de residencia.
        /// </summary>
        public string DEPARTAMENTORESIDENCIA { get; set; }

        /// <summary>
        /// Obtiene o establece la causa del retiro.
        /// </summary>
        public string CAUSARETIRO { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha del retiro del área de trabajo.
        /// </summary>
        public DateTime? RETIROFECHA { get; set; }

        /// <summary>
        /// Obtiene o establece la ubicación del área departamental de trabajo.
        /// </summary>
        public string DEPARTAMENTOUBICACIONLABORAL { get; set; }

        /// <summary>
        /// Obtiene o establece la ubicación del área municipal de trabajo.
        /// </summary>
        public string MUNICIPIOUBICACIONLABORAL { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de vinculación del aportante.
        /// </summary>
        public DateTime? FECHAVINCULACIONCONELAPORTANTE { get; set; }

        /// <summary>
        /// Obtiene o establece el estado de afiliación.
        /// </summary>
        public string ESTADOAFILIACION { get; set; }

        /// <summary>
        /// Obtiene o establece información del aporte.
        /// </summary>
        public string ALDIA { get; set; }

        /// <summary>
        /// Obtiene o establece el código de la administradora del aportador.
        /// </summary>
        public string CODIGOADMINISTRADORADESDEDONDESETRASLADA { get; set; }

        /// <summary>
        /// Obtiene o establece si fue trasladado de aportador.
        /// </summary>
        public string TRASLADO { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de posesión.
        /// </summary>
        public DateTime? POSESIONFECHA { get; set; }

        /// <summary>
        /// Obtiene o establece el básico del funcionario.
        /// </summary>
        public decimal BASICO { get; set; }

        /// <summary>
        /// Obtiene o establece el aportante.
        /// </summary>
        public Empresa_MPP APORTANTE { get; set; }

        /// <summary>
        /// Obtiene o establece el pensionado del RUAF.
        /// </summary>
        public PensionadoRUAF_MPE PENSIONADO { get; set; }
    }
}

/*
 * Defines seven data-only classes made of auto-implemented properties with no logic, so outside
 * code sets and reads every value. The only link between them is ConsultarViewModel, whose
 * ConsultaLista holds ConsultarItem rows. IntCesAsignarParam carries the same Fecha and
 * CodEmpleado as AsignarViewModel, plus entity, action and process fields marked with
 * DataAnnotations attributes. Those attributes take effect only when a caller runs validation on
 * the object. Nullable members default to null and no list is created in advance, so readers must
 * test for null before use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Holds only a date and an optional employee code. IntCesAsignarParam repeats the same pair
    /// and adds validated process fields.
    /// </summary>
    public class AsignarViewModel
    {
        public DateTime Fecha { get; set; }

        public Decimal? CodEmpleado { get; set; }
    }

    public class IntCesAsignarParam
    {
        /// <summary>
        /// Código de la entidad donde se ejecuta el proceso.
        /// </summary>
        [Required]
        public Decimal CodEntidad { get; set; }

        /// <summary>
        /// Codigo del proceso a ejecutar.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string Accion { get; set; }

        /// <summary>
        /// Código del PROCESO.
        /// </summary>
        [Required]
        public Int64 CodProceso { get; set; }

        /// <summary>
        /// Descripción del proceso a procesar.
        /// </summary>
        [Required]
        [StringLength(64)]
        public string Proceso { get; set; }

        /// <summary>
        /// Describe el tipo de proceso.
        /// </summary>
        [Required]
        [StringLength(16)]
        public string ProcesoTipo { get; set; }

        /// <summary>
        /// Fecha de cierre en la que se ejecuta el proceso.
        /// </summary>
        [Required]
        public DateTime Fecha { get; set; }

        /// <summary>
        /// This is the only member of the class with no validation attributes, so validation
        /// accepts null here.
        /// </summary>
        public Decimal? CodEmpleado { get; set; }
    }

    /// <summary>
    /// FECHARETIRO and the four VALOR amounts are the only nullable value-type members. Code
    /// summing or formatting them has to handle null, while SALDO and BASICO read as 0 when unset.
    /// </summary>
    public class Candidato_M
    {
        public Decimal CODENTIDAD
        {
            get;
            set;
        }

        public Decimal CODEMPLEADO
        {
            get;
            set;
        }

        public DateTime FECHA
        {
            get;
            set;
        }

        public Decimal CODESTADOASIGNADO
        {
            get;
            set;
        }

        public Decimal CODTIPODOCUMENTO
        {
            get;
            set;
        }

        public string NUMERODOCUMENTO
        {
            get;
            set;
        }

        public string NOMBRE1
        {
            get;
            set;
        }

        public string NOMBRE2
        {
            get;
            set;
        }

        public string APELLIDO1
        {
            get;
            set;
        }

        public string APELLIDO2
        {
            get;
            set;
        }

        public Decimal SALDO
        {
            get;
            set;
        }

        public Decimal NUMVINCULACION
        {
            get;
            set;
        }

        public Decimal VINCULACIONDET
        {
            get;
            set;
        }

        public DateTime FECHAINGRESOEMPRESA
        {
            get;
            set;
        }

        public DateTime? FECHARETIRO
        {
            get;
            set;
        }

        public DateTime FECHAINI
        {
            get;
            set;
        }

        public string CODSUPERBANCARIA
        {
            get;
            set;
        }

        public string CODCUENTATIPO
        {
            get;
            set;
        }

        public string NUMCUENTA
        {
            get;
            set;
        }

        public Decimal BASICO
        {
            get;
            set;
        }

        public Decimal? VALORCESANTIAS
        {
            get;
            set;
        }

        public Decimal? VALORPRESTACIONES
        {
            get;
            set;
        }

        public Decimal? VALORCESANTIASFNA
        {
            get;
            set;
        }

        public Decimal? VALORPRESTACIONESFNA
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Every member here is a nullable value type or a reference type, so an unset entry stays
    /// null. ConsultaLista has no initializer and is null until assigned.
    /// </summary>
    public class ConsultarViewModel
    {
        public Decimal? CodEmpleado { get; set; }

        public string CodCentroCosto { get; set; }

        public Decimal? CodEsquema { get; set; }

        public Decimal? CodEstado { get; set; }
        public Decimal? CodEstadoCandidato { get; set; }

        public DateTime? Fecha { get; set; }

        public List<ConsultarItem> ConsultaLista { get; set; }

        /// <summary>
        /// ValidarSaldo and ValidarReporte are strings, not booleans, so the code that reads them
        /// decides which values they accept.
        /// </summary>
        public String ValidarSaldo { get; set; }

        public String ValidarReporte { get; set; }

        public string CodEstadoFallecido { get; set; }

    }

    /// <summary>
    /// One row of ConsultarViewModel.ConsultaLista. Fecha and Saldo are non-nullable and default to
    /// DateTime.MinValue and 0 when unset. The nombramiento, posesion and retiro dates, SaldoFinal
    /// and ValorInteres may be null.
    /// </summary>
    public class ConsultarItem
    {
        public Decimal CodEntidad { get; set; }

        public Decimal CodAsignado { get; set; }

        public Decimal NumVinculacion { get; set; }

        public Decimal VinculacionDet { get; set; }

        public Decimal CodEmpleado { get; set; }

        public string Empleado { get; set; }
        
        public string Regimen { get; set; }

        public DateTime? FechaNombramiento { get; set; }

        public DateTime? FechaPosesion { get; set; }

        public DateTime? FechaRetiro { get; set; }

        public DateTime Fecha { get; set; }
        
        public string CentroCosto { get; set; }

        public string Esquema { get; set; }

        public decimal Saldo { get; set; }

        public Decimal CodEstadoVinculacion { get; set; }

        public string EstadoVinculacion { get; set; }

        public Decimal CodEstadoAsignado { get; set; }

        public string EstadoAsignado { get; set; }

        /// <summary>
        /// ValidarSaldo is a string here as well, while ValidarReporteCesantias below is a Boolean
        /// that defaults to false.
        /// </summary>
        public string ValidarSaldo { get; set; }

        public Decimal? SaldoFinal { get; set; }

        public Decimal? ValorInteres { get; set; }

        public string Fallecido { get; set; }

        public string RespuestaAsignacion { get; set; }

        /// <summary>
        /// Si el candidato prescribe, se mira el reporte de cesantias.
        /// </summary>
        public Boolean ValidarReporteCesantias { get; set; }
    }

    /// <summary>
    /// Only Valor is nullable. The four codes read as 0 if never assigned.
    /// </summary>
    public class PrestacionValor_M
    {
        public Decimal CodEmpleado { get; set; }

        public Decimal CodPrestacionEconomica { get; set; }

        public Decimal CodTipoPrestacion { get; set; }

        public Decimal CodEstadoPrestacion { get; set; }

        public Decimal? Valor { get; set; }
    }

    /// <summary>
    /// VALOR always has a value, 0 by default. CODBANCO is a nullable decimal and NUMCUENTA is a
    /// string, so both can be null on a row that still carries a VALOR.
    /// </summary>
    public class LiquidacionValor_M
    {
        public Decimal NUMVINCULACION
        {
            get;
            set;
        }

        public string CODNOMINA
        {
            get;
            set;
        }

        public string CODCONCEPTO
        {
            get;
            set;
        }

        public string CLASECONCEPTO
        {
            get;
            set;
        }

        public decimal VALOR
        {
            get;
            set;
        }

        public string TIPOCUENTA
        {
            get;
            set;
        }

        public decimal? CODBANCO
        {
            get;
            set;
        }

        public string NUMCUENTA
        {
            get;
            set;
        }
    }
}

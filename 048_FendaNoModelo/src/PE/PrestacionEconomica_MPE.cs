using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar los tramites de prestacion
    /// </summary>
    public class PrestacionEconomica_MPE
    {

        /// <summary>
        /// Campo CODPRESTACIONECONOMICA
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }

        /// <summary>
        /// Campo NUMEROSOLICITUD
        /// </summary>
        public string NUMEROSOLICITUD { get; set; }

        /// <summary>
        /// Campo FECHASOLICITUD
        /// </summary>
        public DateTime? FECHASOLICITUD { get; set; }

        /// <summary>
        /// Campo NUMERONURF
        /// </summary>
        public string NUMERONURF { get; set; }

        /// <summary>
        /// Campo FECHANURF
        /// </summary>
        public DateTime? FECHANURF { get; set; }

        /// <summary>
        /// Campo CODTIPOPRESTACION
        /// </summary>
        public decimal CODTIPOPRESTACION { get; set; }

        /// <summary>
        /// Campo CODCLASIFICACION
        /// </summary>
        public decimal? CODCLASIFICACION { get; set; }

        /// <summary>
        /// Campo CODEMPLEADO
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Campo CODTIPOSOLICITANTE
        /// </summary>
        public decimal CODTIPOSOLICITANTE { get; set; }

        /// <summary>
        /// Campo CODSOLICITANTE
        /// </summary>
        public decimal CODSOLICITANTE { get; set; }

        /// <summary>
        /// Campo SOLICITANTE
        /// </summary>
        public string SOLICITANTE { get; set; }

        /// <summary>
        /// Campo USUARIOASIGNADO
        /// </summary>
        public string USUARIOASIGNADO { get; set; }

        /// <summary>
        /// Campo OBSERVACIONES
        /// </summary>
        public string OBSERVACIONES { get; set; }

        /// <summary>
        /// Campo CODTIPOFUNCIONARIO
        /// </summary>
        public decimal? CODTIPOFUNCIONARIO { get; set; }

        /// <summary>
        /// Campo CODMOTIVOSOLICITUD
        /// </summary>
        public decimal? CODMOTIVOSOLICITUD { get; set; }

        /// <summary>
        /// Campo MONTOSOLICITADO
        /// </summary>
        public decimal? MONTOSOLICITADO { get; set; }

        /// <summary>
        /// Campo EDAD
        /// </summary>
        public decimal? EDAD { get; set; }

        /// <summary>
        /// Campo FECHASTATUS
        /// </summary>
        public DateTime? FECHASTATUS { get; set; }

        /// <summary>
        /// Campo CODTIPOTERCERO
        /// </summary>
        public decimal? CODTIPOTERCERO { get; set; }

        /// <summary>
        /// Campo CODLUGARNOTIFICACION
        /// </summary>
        public decimal? CODLUGARNOTIFICACION { get; set; }

        /// <summary>
        /// Campo DIRECCION
        /// </summary>
        public string DIRECCION { get; set; }

        /// <summary>
        /// Campo TELEFONO
        /// </summary>
        public string TELEFONO { get; set; }

        /// <summary>
        /// Campo MOVIL
        /// </summary>
        public string MOVIL { get; set; }

        /// <summary>
        /// Campo EMAIL
        /// </summary>
        public string EMAIL { get; set; }

        /// <summary>
        /// Campo CODCIUDAD
        /// </summary>
        public decimal? CODCIUDAD { get; set; }

        /// <summary>
        /// Campo CODPOSTAL
        /// </summary>
        public string CODPOSTAL { get; set; }

        /// <summary>
        /// Campo OBSDATOSNOTIFICACION
        /// </summary>
        public string OBSDATOSNOTIFICACION { get; set; }

        /// <summary>
        /// Campo LUGARNOTIFICACIONOTRO
        /// </summary>
        public string LUGARNOTIFICACIONOTRO { get; set; }

        /// <summary>
        /// Campo CODTIPOTRAMITE
        /// </summary>
        public decimal CODTIPOTRAMITE { get; set; }

        /// <summary>
        /// Campo CARGARHISTORIA
        /// </summary>
        public string CARGARHISTORIA { get; set; }

        /// <summary>
        /// Campo CODESTADOPRESTACION
        /// </summary>
        public decimal CODESTADOPRESTACION { get; set; }

        /// <summary>
        /// Campo CODMOTIVODESISTIMIENTO
        /// </summary>
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }

        /// <summary>
        /// Campo OBSDESISTIMIENTO
        /// </summary>
        public string OBSDESISTIMIENTO { get; set; }

        /// <summary>
        /// Campo CODENTIDAD
        /// </summary>
        public decimal CODENTIDAD { get; set; }

        /// <summary>
        /// Campo FECHACREACION
        /// </summary>
        public DateTime FECHACREACION { get; set; }

        /// <summary>
        /// Campo FECHAESTADO
        /// </summary>
        public DateTime FECHAESTADO { get; set; }

        /// <summary>
        /// Campo APLICOCRONOGRAMA
        /// </summary>
        public string APLICOCRONOGRAMA { get; set; }

        /// <summary>
        /// Campo CODCRONOGRAMA
        /// </summary>
        public string CODCRONOGRAMA { get; set; }

        /// <summary>
        /// Campo VALOR
        /// </summary>
        public decimal? VALOR { get; set; }

        /// <summary>
        /// Campo RESPUESTAPAGO
        /// </summary>
        public string RESPUESTAPAGO { get; set; }

        /// <summary>
        /// Campo FECHAPAGO
        /// </summary>
        public DateTime? FECHAPAGO { get; set; }

        /// <summary>
        /// Campo CODRESULTADOPRESTACION
        /// </summary>
        public decimal? CODRESULTADOPRESTACION { get; set; }

        /// <summary>
        /// Campo ESMIGRACION
        /// </summary>
        public string ESMIGRACION { get; set; }

        /// <summary>
        /// Campo VALORES
        /// </summary>
        public string VALORES { get; set; }

        /// <summary>
        /// Campo VALORPAGO
        /// </summary>
        public decimal? VALORPAGO { get; set; }

        /// <summary>
        /// Campo USUARIOCERTIFICADO
        /// </summary>
        public string USUARIOCERTIFICADO { get; set; }

        /// <summary>
        /// Campo USUARIODOCUMENTOS
        /// </summary>
        public string USUARIODOCUMENTOS { get; set; }

        /// <summary>
        /// Campo VALORFOMAG
        /// </summary>
        public decimal? VALORFOMAG { get; set; }

        /// <summary>
        /// Campo FECHALIQUIDACION
        /// </summary>
        public DateTime? FECHALIQUIDACION { get; set; }

        /// <summary>
        /// Campo VALOREMBARGOS
        /// </summary>
        public decimal? VALOREMBARGOS { get; set; }

        /// <summary>
        /// Campo VALOREMBARGOSFOMAG
        /// </summary>
        public decimal? VALOREMBARGOSFOMAG { get; set; }

        /// <summary>
        /// Campo USUARIOFOMAG
        /// </summary>
        public string USUARIOFOMAG { get; set; }

        /// <summary>
        /// Campo FECHAFIN
        /// </summary>
        public DateTime? FECHAFIN { get; set; }

        /// <summary>
        /// Campo CODPRESTACIONESTADOTRAMITE
        /// </summary>
        public decimal? CODPRESTACIONESTADOTRAMITE { get; set; }

        /// <summary>
        /// Campo VALORCONFIRMADO
        /// </summary>
        public string VALORCONFIRMADO { get; set; }

        /// <summary>
        /// Campo CODPETICIONCERTIFICACION
        /// </summary>
        public decimal? CODPETICIONCERTIFICACION { get; set; }

        /// <summary>
        /// Campo VALORFINALCONFIRMADO
        /// </summary>
        public decimal? VALORFINALCONFIRMADO { get; set; }

        /// <summary>
        /// Campo VALORCONFIRMADOFECHA
        /// </summary>
        public DateTime? VALORCONFIRMADOFECHA { get; set; }

        /// <summary>
        /// Campo VALORCONFIRMADOUSUARIO
        /// </summary>
        public string VALORCONFIRMADOUSUARIO { get; set; }
        /// <summary>
        /// Campo CODPETICIONCER
        /// </summary>
        public decimal? CODPETICIONCER { get; set; }
        /// <summary>
        /// Campo RADICADOPOROFICIO
        /// </summary>
        public string RADICADOPOROFICIO { get; set; }
        /// <summary>
        /// Campo RADICADOPOROFICIONIT
        /// </summary>
        public string RADICADOPOROFICIONIT { get; set; }
        /// <summary>
        /// Campo VALORREPORTADO
        /// </summary>
        public decimal? VALORREPORTADO { get; set; }
        public string ESHISLABCONSOLIDADA { get; set; }
        public string USUARIODESISTE { get; set; }
        public DateTime? FECHADESISTE { get; set; }
        public string CODIGOSAPLICADOS { get; set; }
        public decimal? VALORINTERESES { get; set; }
    }
}

using System;
using System.Collections.Generic;
using EvbeLio.PE.Modelo;
using Empleado = FendaNo.Modelo.PE.Empleado;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase Filtro de la Prestación Económica.
    /// </summary>
    public class ValidacionDocumentalFiltroViewModel
    {
        /// <summary>
        /// Obtiene o establece el código del solicitante.
        /// </summary>
        public decimal? CodSolicitante { get; set; }

        /// <summary>
        /// Obtiene o establece el código empleado.
        /// </summary>
        public decimal? CodEmpleado { get; set; }

        /// <summary>
        /// Obtiene o establece el código del estado de la prestación.
        /// </summary>
        public decimal? CodEstadoSolicitud { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha inicial solicitud.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha final solicitud.
        /// </summary>
        public DateTime? FechaFinSolicitud { get; set; }

        /// <summary>
        /// Obtiene o establece el código del tipo solicitante.
        /// </summary>
        public decimal? CodTipoSolicitante { get; set; }

        /// <summary>
        /// Obtiene o establece el código de la alerta términos.
        /// </summary>
        public decimal? CodAlertaTerminos { get; set; }

        /// <summary>
        /// Obtiene o establece la lista de filtros.
        /// </summary>
        public List<FiltroItem> FiltroLista { get; set; } = new List<FiltroItem>();
    }

    /// <summary>
    /// Clase para el de la tabla validación documental.
    /// </summary>
    public class ValidacionDocumentalFiltroItem
    {
        /// <summary>
        /// Obtiene o establece el código de la prestación económica.
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }

        /// <summary>
        /// Obtiene o establece el código del solicitante.
        /// </summary>
        public decimal CodSolicitante { get; set; }

        /// <summary>
        /// Obtiene o establece el solicitante.
        /// </summary>
        public string Solicitante { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de solicitante.
        /// </summary>
        public string TipoSolicitante { get; set; }

        /// <summary>
        /// Obtiene o establece la observación.
        /// </summary>
        public string Observaciones { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de solicitud.
        /// </summary>
        public DateTime FechaSolicitud { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha vencida.
        /// </summary>
        public DateTime FechaVencida { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de respuesta.
        /// </summary>
        public DateTime? FechaRespuesta { get; set; }

        /// <summary>
        /// Obtiene o establece el estado.
        /// </summary>
        public string Estado { get; set; }

        /// <summary>
        /// Obtiene o establece los términos.
        /// </summary>
        public string Terminos { get; set; }
    }
    /// <summary>
    /// Clase de edición de la validación documental de la Prestación Económica.
    /// </summary>
    public class ValidacionDocumentalEditarViewModel
    {
        /// <summary>
        /// Obtiene o establece el código de la prestación económica.
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }

        /// <summary>
        /// Obtiene o establece el código del proceso de la prestación económica.
        /// </summary>
        public decimal CodProcesoPrestacion { get; set; }

        /// <summary>
        /// Obtiene o establece el campo respuesta.
        /// </summary>
        public bool Respuesta { get; set; }

        /// <summary>
        /// Obtiene o establece el código del empleado.
        /// </summary>
        public decimal CodEmpleado { get; set; }

        /// <summary>
        /// Obtiene o establece los datos del empleado.
        /// </summary>
        public Empleado Empleado { get; set; } = new Empleado();

        /// <summary>
        /// Obtiene o establece los datos de la situaciónLaboral.
        /// </summary>
        public SituacionLaboral_MPE SituacionLaboral { get; set; } = new SituacionLaboral_MPE();

        /// <summary>
        /// Obtiene o establece los datos del escalafón.
        /// </summary>
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();

        /// <summary>
        /// Obtiene o establece los datos del HistoriaLaboral.
        /// </summary>
        public List<HistoriaLaboral> HistoriaLaboral { get; set; } = new List<HistoriaLaboral>();
    }
}

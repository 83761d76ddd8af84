using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Encabezado y anticipos de la prestación económica que llama el proceso TO PrestacionEconomicaPrc, con la lógica de
    /// sus homónimas de EvbeLio (PrestacionEconomicaBD.CargarInformacionGeneral, ValidacionInformacionBD.SeleccionarAnticipos).
    /// </summary>
    public partial class PrestacionEconomicaBD_TO
    {
        /// <summary>
        /// Para los tipos padre 5, 6 y 7 el nombre del padre es el tipo y el propio el subtipo; si no, ambos son el propio.
        /// Una prestación sin fila de estado se devuelve con el estado vacío.
        /// </summary>
        public InformacionGeneral_TO CargarInformacionGeneral(decimal codPrestacionEconomica)
        {
            var tiposPadreNombre = new List<decimal> { 5, 6, 7 };
            return (from pe in _peContexto.PrestacionEconomica_MPE
                    join tp in _peContexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    join tpa in _peContexto.TipoPrestacion_MPE on tp.CODTIPOPRESTACIONPADRE equals tpa.CODTIPOPRESTACION into padres
                    from tpa in padres.DefaultIfEmpty()
                    join ep in _peContexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into estados
                    from ep in estados.DefaultIfEmpty()
                    where pe.CODPRESTACIONECONOMICA == codPrestacionEconomica
                    select new InformacionGeneral_TO
                    {
                        TipoPrestacion = tpa != null && tiposPadreNombre.Contains(tpa.CODTIPOPRESTACION) ? tpa.TIPOPRESTACION : tp.TIPOPRESTACION,
                        SubtipoPrestacion = tp.TIPOPRESTACION,
                        EstadoPrestacion = ep.ESTADOPRESTACION,
                        NumeroRadicado = pe.NUMERONURF,
                        FechaRadicado = pe.FECHANURF,
                        CodEstadoPrestacion = pe.CODESTADOPRESTACION
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Anticipos pagados (estado 44) del empleado de esos tipos de prestación y trámite, sin la prestación actual.
        /// </summary>
        public List<Anticipo_TO> SeleccionarAnticipos(decimal codEmpleado, decimal codPrestacionEconomicaActual, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            var lista = (from pe in _peContexto.PrestacionEconomica_MPE
                         join tp in _peContexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m && pe.CODPRESTACIONECONOMICA != codPrestacionEconomicaActual
                         && codTipoPrestacionLista.Contains(pe.CODTIPOPRESTACION) && codTipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select new { pe, tp.TIPOPRESTACION }).ToList();
            return lista.Select(x => new Anticipo_TO { PrestacionEconomica_MPE = x.pe, TIPOPRESTACION = x.TIPOPRESTACION }).ToList();
        }
    }
}

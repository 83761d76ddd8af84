using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Filtro de procesos, vinculación con causa de retiro y prestaciones del empleado que llama el proceso TO
    /// ProcesoPrestacionPrc, con la lógica de sus homónimas de EvbeLio.PE.BD.ProcesoPrestacionBD. Las prestaciones están en
    /// el contexto PE; los pasos, catálogos y vinculaciones en la base de la entidad (cadenaConexion).
    /// </summary>
    public partial class ProcesoPrestacionBD_TO
    {
        /// <summary>
        /// Prestaciones del empleado pedidas por ese solicitante, con su último paso y estado, las más recientes primero; los
        /// filtros nulos no filtran.
        /// </summary>
        public List<ProcesoPrestacion_TO> CargarProcesoPrestacionFiltro(decimal codEmpleado, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite, decimal codSolicitante, string cadenaConexion)
        {
            var prestaciones = _peContexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado && x.CODSOLICITANTE == codSolicitante);
            if (codTipoPrestacion != null)
                prestaciones = prestaciones.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion.Value);
            if (codTipoTramite != null)
                prestaciones = prestaciones.Where(x => x.CODTIPOTRAMITE == codTipoTramite.Value);
            var lista = prestaciones.OrderByDescending(x => x.FECHASOLICITUD).ToList();
            var codigos = lista.Select(x => x.CODPRESTACIONECONOMICA).ToList();

            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var tipos = contexto.TipoPrestacion_MPE.ToList();
                var tramites = contexto.TipoTramite_MPE.ToList();
                var estados = contexto.EstadoPrestacionParticular_MPE.ToList();
                var procesos = contexto.ProcesoPrestacion_MPE.Where(x => codigos.Contains(x.CODPRESTACIONECONOMICA)).ToList();
                var pasos = contexto.ProcesoPaso_MPE.ToList();

                var resultado = new List<ProcesoPrestacion_TO>();
                foreach (var pe in lista)
                {
                    var tipo = tipos.FirstOrDefault(x => x.CODTIPOPRESTACION == pe.CODTIPOPRESTACION);
                    if (codTipoPrestacionPadre != null && tipo?.CODTIPOPRESTACIONPADRE != codTipoPrestacionPadre) continue;
                    var ultimo = procesos.Where(x => x.CODPRESTACIONECONOMICA == pe.CODPRESTACIONECONOMICA).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                    if (ultimo == null) continue;
                    resultado.Add(new ProcesoPrestacion_TO
                    {
                        CodPrestacionEconomica = pe.CODPRESTACIONECONOMICA,
                        TipoPrestacion = tipo?.TIPOPRESTACION,
                        CodTipoTramite = pe.CODTIPOTRAMITE,
                        TipoTramite = tramites.FirstOrDefault(x => x.CODTIPOTRAMITE == pe.CODTIPOTRAMITE)?.TIPOTRAMITE,
                        ProcesoPaso = pasos.FirstOrDefault(x => x.CODPROCESOPASO == ultimo.CODPROCESOPASO)?.PROCESOPASO,
                        EstadoPrestacion = estados.FirstOrDefault(x => x.CODESTADOPRESTACION == pe.CODESTADOPRESTACION)?.ESTADOPRESTACION,
                        RadicadoPorOficio = pe.RADICADOPOROFICIO,
                        RadicadoPorOficioNit = pe.RADICADOPOROFICIONIT
                    });
                }
                return resultado;
            }
        }

        /// <summary>
        /// Última vinculación del empleado (la de mayor número) con su causa de retiro; null cuando no tiene.
        /// </summary>
        public Tuple<Vinculacion_MPP, CausaRetiro_MPP> TupleVinculacionCausaRetiro(decimal codEmpleado, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var vinculacion = contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).OrderByDescending(x => x.NUMVINCULACION).FirstOrDefault();
                if (vinculacion == null)
                    return null;
                var causa = contexto.CausaRetiro_MPP.FirstOrDefault(x => x.CODCAUSARETIRO == vinculacion.CODCAUSARETIRO);
                return Tuple.Create(vinculacion, causa);
            }
        }

        /// <summary>
        /// Prestaciones del empleado con su estado y su tipo
        /// </summary>
        public List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> TuplePrestacionEstadoLista(decimal codEmpleado)
        {
            var lista = (from pe in _peContexto.PrestacionEconomica_MPE
                         join ep in _peContexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
                         join tp in _peContexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado
                         select new { pe, ep, tp }).ToList();
            return lista.Select(x => Tuple.Create(x.pe, x.ep, x.tp)).ToList();
        }
    }
}

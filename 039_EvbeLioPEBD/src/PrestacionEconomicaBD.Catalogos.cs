/*
 * Provides read-only lookups for economic benefit records: an employee's earlier records, the next
 * sequence number for a radicado prefix, catalog rows by code, and entity/connection pairs. Every
 * query uses the shared _contexto field except SeleccionarRadicadoPagadaPrevio, which can take a
 * caller-supplied context. Single-row lookups return null when no row matches.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public List<PrestacionEconomica_MPE> SeleccionarRadicadoPagadaPrevio(decimal codEmpleado, decimal codTipoPrestacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            // A caller that already holds its own context can pass it so the query runs inside
            // that context. Otherwise the shared one is used.
            if (contexto == null)
                contexto = _contexto;
            // Rows qualify only when they are in state 44, match both the employee and the benefit
            // type, and have a non-empty NUMERONURF. Records without a radicado number are
            // therefore excluded.
            return contexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado && x.CODESTADOPRESTACION == 44 && x.CODTIPOPRESTACION == codTipoPrestacion && !string.IsNullOrEmpty(x.NUMERONURF)).ToList();
        }

        /// <summary>
        /// Returns one more than the number of rows whose NUMERONURF starts with numRadicado. For
        /// example, three matching rows give 4, and no matching rows give 1.
        /// </summary>
        public decimal SeleccionarConsecutivoRadicado(string numRadicado)
        {
            var consecutivo = 0;
            if (_contexto.PrestacionEconomica_MPE.Any(x => x.NUMERONURF.StartsWith(numRadicado)))
                consecutivo = _contexto.PrestacionEconomica_MPE.Where(x => x.NUMERONURF.StartsWith(numRadicado)).ToList().Count;
            return consecutivo + 1;
        }

        public TipoPrestacion_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _contexto.TipoPrestacion_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        public EstadoPrestacion_MPE SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            return _contexto.EstadoPrestacion_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion);
        }

        public List<EstadoPrestacion_MPE> SeleccionarEstadoPrestacionLista()
        {
            return _contexto.EstadoPrestacion_MPE.ToList();
        }

        public TipoTramite_MPE SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _contexto.TipoTramite_MPE.FirstOrDefault(x => x.CODTIPOTRAMITE == codTipoTramite);
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        /// <summary>
        /// The inner join means an entity with no matching Conexion_MH row yields null, the same
        /// result as a missing entity.
        /// </summary>
        public Tuple<Entidad_MH, Conexion_MH> SeleccionarEntidadConexion(decimal codEntidad)
        {
            var res = (from e in _contexto.Entidad_MH
                       join c in _contexto.Conexion_MH on e.CODCONEXION equals c.CODCONEXION
                       where e.CODENTIDAD == codEntidad
                       select new { Entidad = e, Conexion = c }).FirstOrDefault();
            if (res == null)
                return null;
            return new Tuple<Entidad_MH, Conexion_MH>(res.Entidad, res.Conexion);
        }

        /// <summary>
        /// Filters on the entity's connection code. If several entities share that connection, only
        /// the first row returned is used.
        /// </summary>
        public Tuple<Entidad_MH, Conexion_MH> SeleccionarEntidadConexion(string codConexion)
        {
            var res = (from e in _contexto.Entidad_MH
                       join c in _contexto.Conexion_MH
                       on e.CODCONEXION equals c.CODCONEXION
                       where e.CODCONEXION == codConexion
                       select new { Entidad = e, Conexion = c }).FirstOrDefault();
            if (res == null)
                return null;
            return new Tuple<Entidad_MH, Conexion_MH>(res.Entidad, res.Conexion);
        }

        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            // Entities whose IGNORARALCONSOLIDAR is "S" are left out of the list.
            return _contexto.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR != "S").ToList();
        }
    }
}

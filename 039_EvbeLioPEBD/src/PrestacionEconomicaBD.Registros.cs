using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic.Core;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Datos para Prestación Económica.
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Obtiene un Descuento de Prestación.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        /// <param name="codTipoDescuento">Cod. Tipo Descuento</param>
        /// <returns></returns>
        public DescuentoPrestacion_MPE SeleccionarDescuentoPrestacion(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            // Returns null when the benefit has no discount of that type.
            return _contexto.DescuentoPrestacion_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODESCUENTO == codTipoDescuento);
        }

        /// <summary>
        /// Inserta un Descuento de Prestación.
        /// </summary>
        public void InsertarDescuentoPrestacion(DescuentoPrestacion_MPE descuentoPrestacion)
        {
            // Saved immediately, together with any other pending change in the context.
            _contexto.DescuentoPrestacion_MPE.Add(descuentoPrestacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Tiempo de Servicio.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        /// <returns></returns>
        public TiempoServicio_MPE SeleccionarTiempoServicio(decimal codPrestacionEconomica)
        {
            // Returns null when the benefit has no service time recorded.
            return _contexto.TiempoServicio_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Inserta un Tiempo de Servicio.
        /// </summary>
        public void InsertarTiempoServicio(TiempoServicio_MPE tiempoServicio)
        {
            _contexto.TiempoServicio_MPE.Add(tiempoServicio);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Tiempo de Servicio Vinculación.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        /// <returns></returns>
        public List<TiempoServicioVinculacion_MPE> SeleccionarTiempoServicioVinculacionLista(decimal codPrestacionEconomica)
        {
            // Runs the query at once and returns an empty list, not null, when the benefit has no
            // employment periods.
            return _contexto.TiempoServicioVinculacion_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Tiempo de Servicio Vinculación.
        /// </summary>
        public void InsertarTiempoServicioVinculacion(TiempoServicioVinculacion_MPE tiempoServicioVinculacion)
        {
            _contexto.TiempoServicioVinculacion_MPE.Add(tiempoServicioVinculacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Liquidacion de Factor.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        /// <returns></returns>
        public LiquidacionFactor_MPE SeleccionarLiquidacionFactor(decimal codPrestacionEconomica)
        {
            // Returns null when the benefit has no settlement factor.
            return _contexto.LiquidacionFactor_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Inserta un Liquidacion de Factor.
        /// </summary>
        public void InsertarLiquidacionFactor(LiquidacionFactor_MPE liquidacionFactor)
        {
            _contexto.LiquidacionFactor_MPE.Add(liquidacionFactor);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Liquidacion de Factor Detalle.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        /// <returns></returns>
        public List<LiquidacionFactorDetalle_MPE> SeleccionarLiquidacionFactorDetalleLista(decimal codPrestacionEconomica)
        {
            // Returns an empty list when the benefit has no factor details.
            return _contexto.LiquidacionFactorDetalle_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Liquidacion de Factor Detalle.
        /// </summary>
        public void InsertarLiquidacionFactorDetalle(LiquidacionFactorDetalle_MPE liquidacionFactorDetalle)
        {
            _contexto.LiquidacionFactorDetalle_MPE.Add(liquidacionFactorDetalle);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Prestacion Documento.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica.</param>
        public List<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoLista(decimal codPrestacionEconomica)
        {
            // Returns an empty list when the benefit has no documents.
            return _contexto.PrestacionDocumento_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Prestacion Documento.
        /// </summary>
        public void InsertarPrestacionDocumento(PrestacionDocumento_MPE prestacionDocumento)
        {
            _contexto.PrestacionDocumento_MPE.Add(prestacionDocumento);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene una Prestacion Documento observaciones.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        public List<PrestacionDocumentoObs_MPE> SeleccionarPrestacionDocumentoObsLista(decimal codPrestacionEconomica)
        {
            // Returns an empty list when the benefit's documents have no notes.
            return _contexto.PrestacionDocumentoObs_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Prestacion Documento observaciones.
        /// </summary>
        public void InsertarPrestacionDocumentoObs(PrestacionDocumentoObs_MPE prestacionDocumentoObs)
        {
            decimal cod = 1;

            // The code is one above the largest code in the whole table, not only among this
            // benefit's notes, and 1 when the table is empty. With 41 as the largest stored code,
            // the new note gets 42.
            if (_contexto.PrestacionDocumentoObs_MPE.Any())
                cod = _contexto.PrestacionDocumentoObs_MPE.Max(x => x.CODPRESTACIONDOCUMENTOOBS) + 1;

            // Any code the caller already set is overwritten, so callers need not assign one.
            prestacionDocumentoObs.CODPRESTACIONDOCUMENTOOBS = cod;
            _contexto.PrestacionDocumentoObs_MPE.Add(prestacionDocumentoObs);
            // SaveChanges writes every pending change tracked by this context, not only the new
            // note.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Prestacion Acto.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        public List<PrestacionActo_MPE> SeleccionarPrestacionActoLista(decimal codPrestacionEconomica)
        {
            // Returns an empty list when the benefit has no acts.
            return _contexto.PrestacionActo_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Prestacion Acto.
        /// </summary>
        public void InsertarPrestacionActo(PrestacionActo_MPE prestacionActo)
        {
            decimal cod = 1;
            // Same numbering as notes: the largest act code in the table plus 1, or 1 when there
            // are no acts at all.
            if (_contexto.PrestacionActo_MPE.Any())
                cod = _contexto.PrestacionActo_MPE.Max(x => x.CODPRESTACIONACTO) + 1;

            // Overwrites any code the caller set on the act.
            prestacionActo.CODPRESTACIONACTO = cod;
            _contexto.PrestacionActo_MPE.Add(prestacionActo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene un Prestacion Recurso.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica</param>
        public List<PrestacionRecurso_MPE> SeleccionarPrestacionRecursoLista(decimal codPrestacionEconomica)
        {
            // Returns an empty list when the benefit has no appeals.
            return _contexto.PrestacionRecurso_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .ToList();
        }

        /// <summary>
        /// Inserta un Prestacion Recurso.
        /// </summary>
        public void InsertarPrestacionRecurso(PrestacionRecurso_MPE prestacionRecurso)
        {
            decimal cod = 1;
            // Appeals are numbered the same way: the largest appeal code in the table plus 1, or 1
            // for an empty table.
            if (_contexto.PrestacionRecurso_MPE.Any())
                cod = _contexto.PrestacionRecurso_MPE.Max(x => x.CODPRESTACIONRECURSO) + 1;

            // Overwrites any code the caller set on the appeal.
            prestacionRecurso.CODPRESTACIONRECURSO = cod;
            _contexto.PrestacionRecurso_MPE.Add(prestacionRecurso);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Selecciona la Conexion por su codigo.
        /// </summary>
        /// <param name="codConexion">Codigo Conexion.</param>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            // Returns null when no connection has that code.
            return _contexto.Conexion_MH
                .FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        /// <summary>
        /// Selecciona la lista de Conexion.
        /// </summary>
        public List<Conexion_MH> SeleccionarConexionLista()
        {
            // Loads every stored connection, with no filter.
            return _contexto.Conexion_MH
                .ToList();
        }

        /// <summary>
        /// Selecciona la Prestacion Fallo por su codigo.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica.</param>
        public PrestacionFallo_MPE SeleccionarPrestacionFallo(decimal codPrestacionEconomica)
        {
            // Returns null when the benefit has no ruling.
            return _contexto.PrestacionFallo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Selecciona la Prestacion Ajuste por su codigo.
        /// </summary>
        /// <param name="codPrestacionEconomica">Cod. Prestacion Economica.</param>
        public PrestacionAjuste_MPE SeleccionarPrestacionAjuste(decimal codPrestacionEconomica)
        {
            // Returns null when the benefit has no adjustment.
            return _contexto.PrestacionAjuste_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
    }
}

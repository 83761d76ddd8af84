/*
 * Reads and updates transfer benefit records through the shared Entity Framework context
 * _contexto, as one part of the partial class TrasladoAportesBD. CargarFiltro builds a list for
 * the current entity by stacking optional filters on a view joined to Prestacion_MPE, and
 * ObtenerFaseTraslado maps a stored state code to a phase code. GuardarVencimientoTerminos wraps
 * three writes in one database transaction: the benefit state, the state of the current process
 * step, and a new process row. The two Actualizar methods call SaveChanges themselves, so when
 * called alone each one commits its own change.
 */
using EvbeLio.PE.Modelo;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System;
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System.Linq.Dynamic.Core;
using System.Data.Entity.Infrastructure;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class TrasladoAportesBD : BaseBD
    {
        /// <summary>
        /// Groups states into phases: Radicado, EnSustanciacion and Inhabil give Solicitud,
        /// SolicitudDevuelta and SustanciacionDevuelta give Temporal, and any other state gives 0.
        /// </summary>
        public decimal ObtenerFaseTraslado(decimal codPrestacion)
        {
            PrestacionTraslado_MPE prestacion = _contexto.PrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
            // A PrestacionTraslado_MPE row must exist for codPrestacion, because its state is read
            // with no null check.
            decimal estado = prestacion.CODESTADOPRESTACIONTRASLADO;

            if (estado == (decimal)EnumEstadoPrestacionTraslado_EPE.Radicado || estado == (decimal)EnumEstadoPrestacionTraslado_EPE.EnSustanciacion || estado == (decimal)EnumEstadoPrestacionTraslado_EPE.Inhabil)
                return (decimal)EnumFasePrestacionTraslado_EPE.Solicitud;
            else if (estado == (decimal)EnumEstadoPrestacionTraslado_EPE.SolicitudDevuelta || estado == (decimal)EnumEstadoPrestacionTraslado_EPE.SustanciacionDevuelta)
                return (decimal)EnumFasePrestacionTraslado_EPE.Temporal;
            else
                return 0;
        }

        /// <summary>
        /// Returns the transfer cases of the entity given by PrestacionBD.ObtenerEntidadActual,
        /// oldest FechaSolicitud first. Each non-null field of filtro adds one more Where, so the
        /// filters combine with AND. A filtro with every field null returns all the entity's rows
        /// that the user may see.
        /// </summary>
        public List<ProcesoTrasladoFiltroItem> CargarFiltro(TrasladoAporteFiltroViewModel filtro, bool usuarioCordinador)
        {
            decimal codEntidad;

            // The PrestacionBD is built on the same Motor and is disposed right after the entity
            // code is read.
            using (PrestacionBD preBD = new PrestacionBD(Motor))
            {
                codEntidad = preBD.ObtenerEntidadActual().CODENTIDAD;
            }

            // The join keeps only view rows whose prestación belongs to codEntidad, and drops rows
            // whose state equals the Inactivo value. The query stays deferred, so the Where calls
            // that follow are folded into one SQL statement.
            var lista = _contexto.PrestacionTraslado_VPE.Join(_contexto.Prestacion_MPE, ce => ce.CODPRESTACION, p => p.CODPRESTACION, (ce, p) => new { ce, p }).Where(p => p.p.CODENTIDAD == codEntidad && p.ce.CODESTADOPRESTACIONTRASLADO != (decimal)EnumEstadoSolicitudTraslado_EPE.Inactivo).Select(h => h.ce);

            if (filtro.CodSolicitante != null)
                lista = lista.Where(x => (decimal?)x.CODSOLICITANTE == filtro.CodSolicitante);

            if (filtro.CodEmpleado != null)
                lista = lista.Where(x => (decimal?)x.CODEMPLEADO == filtro.CodEmpleado);

            if (filtro.CodTipoPrestacion != null)
                lista = lista.Where(x => (decimal?)x.CODTIPOTRASLADO == filtro.CodTipoPrestacion);

            if (filtro.CodSubTipoPrestacion != null)
                lista = lista.Where(x => (decimal?)x.CODSUBTIPOTRASLADO == filtro.CodSubTipoPrestacion);

            if (filtro.CodTipoTramite != null)
                lista = lista.Where(x => (decimal?)x.CODTIPOTRAMITETRASLADO == filtro.CodTipoTramite);

            // A user who is not a coordinator sees only cases where Motor.Certificado.Usuario is
            // either the documents user or the substantiation user.
            if (usuarioCordinador == false)
                lista = lista.Where(x => x.USUARIODOCUMENTOS == Motor.Certificado.Usuario || x.USUARIOSUSTANCIACION == Motor.Certificado.Usuario);

            // Nothing runs against the database until ToList, so the projection and the ordering
            // both happen in SQL.
            var listaItem = lista.Select(p => new ProcesoTrasladoFiltroItem
            {
                CodPrestacion = p.CODPRESTACION,
                CodEstadoPrestacion = p.CODESTADOPRESTACIONTRASLADO,
                CodTipoTramite = p.CODTIPOTRAMITETRASLADO,
                EstadoPrestacion = p.ESTADOPRESTACIONTRASLADO,
                TipoTramite = p.TIPOTRAMITETRASLADO,
                TipoPrestacion = p.TIPOTRASLADO,
                SubTipoPrestacion = p.SUBTIPOTRASLADO,
                CodSolicitante = p.CODSOLICITANTE,
                Solicitante = p.SOLICITANTE,
                CodEmpleado = p.CODEMPLEADO,
                Empleado = p.EMPLEADO,
                FechaSolicitud = p.FECHASOLICITUD,
                FechaRespuesta = p.FECHARADICADO,
                NumeroRadicado = p.NUMERORADICADO,
                UsuarioValidacionDocumentos = p.USUARIODOCUMENTOS,
                UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                CodCertificado = p.CODCERTIFICADO,
                Termino = p.TERMINOS,
                CodTermino = p.CODTERMINOS
            }).OrderBy(x => x.FechaSolicitud).ToList();

            return listaItem;
        }

        /// <summary>
        /// Returns every TrasladoAsignacionDet_MPE row for the prestación, or an empty list when
        /// there are none.
        /// </summary>
        public List<TrasladoAsignacionDet_MPE> ObtenerasignacionLista(decimal codPrestacion)
        {
            return _contexto.TrasladoAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Applies the benefit state from modelo and sets the current process step to
        /// codEstadoPaso. It then appends a process row for codProcesoPaso that carries the same
        /// step state and benefit state.
        /// </summary>
        public void GuardarVencimientoTerminos(PrestacionTraslado_MPE modelo, decimal codEstadoPaso, decimal codProcesoPaso)
        {
            // Each helper calls SaveChanges on its own, but inside this transaction. If any step
            // throws before Commit, disposing the transaction rolls back the earlier writes.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarEstadoPrestacionTraslado(modelo);

                // The current process code is looked up before InsertarProcesoPrestacion adds the
                // new row, so the update targets a row that existed before this call.
                decimal codProcesoPrestacion = ObtenerActualCodProcesoPrestacion(modelo.CODPRESTACION);
                ActualizarEstadoProcesoPrestacionTraslado(codProcesoPrestacion, codEstadoPaso);

                ProcesoPrestacionTraslado_MPE modeloProceso = new ProcesoPrestacionTraslado_MPE
                {
                    CODESTADOPASO = codEstadoPaso,
                    CODPRESTACION = modelo.CODPRESTACION,
                    CODPROCESOPASOTRASLADO = codProcesoPaso,
                    CODESTADOPRESTACIONTRASLADO = modelo.CODESTADOPRESTACIONTRASLADO
                };

                InsertarProcesoPrestacion(modeloProceso);

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Guarda el estado de la solicitud de traslado del modelo, con la fecha del cambio.
        /// </summary>
        public void ActualizarEstadoPrestacionTraslado(PrestacionTraslado_MPE modelo)
        {
            // A row with modelo.CODPRESTACION must exist. Only the state is copied from modelo,
            // and FECHAESTADO takes the server's local time.
            var prestacion = _contexto.PrestacionTraslado_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
            prestacion.CODESTADOPRESTACIONTRASLADO = modelo.CODESTADOPRESTACIONTRASLADO;
            prestacion.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Guarda el estado del paso del proceso de traslado, con el usuario y la fecha de la modificación.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacionTraslado(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // The row must exist, and the modifying user is taken from the certificate on Motor.
            var proceso = _contexto.ProcesoPrestacionTraslado_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacion);
            proceso.CODESTADOPASO = codEstadoPaso;
            proceso.FECHAMODIFICACION = DateTime.Now;
            proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Looks up the fund affiliation by entity, employee and vinculación number. When several
        /// rows match, FirstOrDefault takes one of them with no ordering applied.
        /// </summary>
        public DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            AfiliacionFondo_MFM afli = _contexto.AfiliacionFondo_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion).FirstOrDefault();

            // When no affiliation matches, the method returns null instead of a date, so callers
            // must handle the empty case.
            if (afli != null)
                return afli.FECHAAFILIACION;
            else
                return null;
        }
    }
}

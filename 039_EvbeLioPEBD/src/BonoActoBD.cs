/*
 * Reads and updates the records of a bono act as it passes through a sequence of flow steps, along
 * with its resource rows and its notification and edict data. One PEPrestacionContexto opened in
 * the constructor backs every query and write. The header row in BonoActo_MPE points at its
 * current step, and BonoActoDet_MPE keeps one detail row per step visited.
 * InsertarBonoActoAceptacion closes the current step, opens the next one and, when signing is
 * requested, prepares the report and its petition, all inside one database transaction. The read
 * methods pick the newest header, detail or notification by taking the highest code, so codes are
 * treated as growing over time.
 */
using LinqKit;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using BonoActoDet_M = EvbeLio.PE.Modelo.BonoActoDet_M;


namespace EvbeLio.PE.BD
{
    public class BonoActoBD : BaseBD
    {
        #region Atributos

        /// <summary>
        /// Every method shares this context, so entities it has loaded stay tracked between calls,
        /// and any SaveChanges writes all pending changes on it, not only the ones made by the
        /// calling method.
        /// </summary>
        private Contexto.PEPrestacionContexto _pePrestacionContexto;
        #endregion

        #region Constructores
        public BonoActoBD(Motor motor)
            : base(motor)
        {
            _pePrestacionContexto = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on the disposing path, but the field is set to null on both
        /// paths, so the instance cannot be used after either one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pePrestacionContexto.Dispose();
            }

            _pePrestacionContexto = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Bono

        public List<BonoActoItem_M> SeleccionarBonoActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            // This is an inner join, so a bono act whose CODBONOACTOFLUJO has no matching flow row
            // is left out of the list.
            var lista = (from aa in _pePrestacionContexto.BonoActo_MPE
                         join aaf in _pePrestacionContexto.BonoActoFlujo_MPE on aa.CODBONOACTOFLUJO equals aaf.CODBONOACTOFLUJO
                         where aa.CODPRESTACION == codPrestacion
                         select new BonoActoItem_M
                         {
                             CodBonoActo = aa.CODBONOACTO,
                             BonoActo = aa,
                             EsPasoFinal = aaf.ESPASOFINAL,
                             Paso = aaf.PASO
                         }).ToList();


            foreach (var item in lista)
            {
                // Runs one query per item and takes the detail with the highest CODBONOACTODET as
                // the latest one. When the act has no details, the null-conditional leaves
                // EstadoAADet null.
                item.EstadoAADet = _pePrestacionContexto.BonoActoDet_MPE.Where(x => x.CODBONOACTO == item.CodBonoActo).OrderByDescending(x => x.CODBONOACTODET).FirstOrDefault()?.ESTADO;
            }

            // The filter runs in memory after all rows and their latest states are loaded. Any
            // value other than "S", including the default empty string, returns every row.
            if (soloPasofinal == "S") lista = lista.Where(x => x.EsPasoFinal == "S").ToList();

            return lista;
        }

        public List<BonoActoDetItem_M> SeleccionarBonoActoDetLista(Decimal codBonoActo)
        {
            // This is an inner join on the flow table, so each item carries both the detail row
            // and the step it belongs to. Details whose step is missing are dropped.
            var lista = (from aad in _pePrestacionContexto.BonoActoDet_MPE
                         join aaf in _pePrestacionContexto.BonoActoFlujo_MPE on aad.CODBONOACTOFLUJO equals aaf.CODBONOACTOFLUJO
                         where aad.CODBONOACTO == codBonoActo

                         select new BonoActoDetItem_M
                         {
                             BonoActoDet = aad,
                             BonoActoFlujo = aaf
                         }).ToList();

            foreach (var item in lista)
            {
                // The order of these tests decides the label. State "A" on a step with PASOFOMAG
                // "S" reads "Aceptado por GALBEDEX" even if PASOFIRMA is also "S". "D" is "Devuelto"
                // whatever the flags. Any state not listed gives an empty string.
                item.Estado = item.BonoActoDet.ESTADO == "I"
                    && item.BonoActoFlujo.PASOFOMAG == "N"
                    ? "Iniciado"
                    : item.BonoActoDet.ESTADO == "I"
                    && item.BonoActoFlujo.PASOFOMAG == "S"
                    ? "Esperando respuesta del GALBEDEX"
                    : item.BonoActoDet.ESTADO == "D"
                    ? "Devuelto"
                    : item.BonoActoDet.ESTADO == "A"
                    && item.BonoActoFlujo.PASOFOMAG == "S"
                    ? "Aceptado por GALBEDEX"
                    : item.BonoActoDet.ESTADO == "A"
                    && item.BonoActoFlujo.PASOFIRMA == "S"
                    ? "En proceso de firmas"
                    : item.BonoActoDet.ESTADO == "A"
                    ? "Aceptado"
                    : "";
            };

            return lista;
        }

        public BonoActo_MPE SeleccionarBonoActo(Decimal codBonoActo)
        {
            // Returns null when no header has that code.
            return _pePrestacionContexto.BonoActo_MPE.FirstOrDefault(x => x.CODBONOACTO == codBonoActo);
        }

        public BonoActo_MPE SeleccionarBonoActoCodPrestacion(Decimal codPrestacion)
        {
            // A prestación can have several bono acts. The one with the highest CODBONOACTO counts
            // as the current one, and the result is null when there are none.
            return _pePrestacionContexto.BonoActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODBONOACTO).FirstOrDefault();
        }

        public BonoActoDet_MPE SeleccionarBonoActoDet(Decimal codActo)
        {
            // The parameter is matched against CODBONOACTO. The method returns that act's newest
            // detail row (highest CODBONOACTODET), or null.
            return _pePrestacionContexto.BonoActoDet_MPE.Where(x => x.CODBONOACTO == codActo).OrderByDescending(x => x.CODBONOACTODET).FirstOrDefault();
        }

        public List<BonoActoFlujo_MPE> SeleccionarBonoActoFlujoLista()
        {
            return _pePrestacionContexto.BonoActoFlujo_MPE.ToList();
        }

        public Usuario_MH CargarUsuario(string usuario)
        {
            return _pePrestacionContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
        }

        public Usuario_MFM CargarUsuarioGALBEDEX(string usuario)
        {
            return _pePrestacionContexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario);
        }

        public List<Usuario_MH> CargarUsuarioLista(String rol)
        {
            // Inner join from role assignments to users, so a duplicate assignment row for the
            // same user and role returns that user twice.
            return (from ru in _pePrestacionContexto.RolUsuario_MH
                    join u in _pePrestacionContexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                    where ru.ROL == rol
                    select u).ToList();
        }

        /// <summary>
        /// If no header has the code, nothing is changed and nothing is saved.
        /// </summary>
        public void ActualizarBonoActo(decimal codBonoActo, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            var bono = _pePrestacionContexto.BonoActo_MPE.FirstOrDefault(x => x.CODBONOACTO == codBonoActo);
            if (bono != null)
            {
                bono.NOMBREARCHIVOORIGINAL = nombreArchivoOriginal;
                bono.NOMBREARCHIVO = nombreArchivo;
                bono.RUTA = ruta;

                _pePrestacionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Every SaveChanges below runs inside the transaction opened here. If any step throws,
        /// Commit is never reached and disposing the transaction rolls back the steps already
        /// saved. The order is: close the current detail, open the next step, then handle signing.
        /// </summary>
        public void InsertarBonoActoAceptacion(BonoActoDet_M modelo, BonoActoFlujo_MPE pasoSiguiente, BonoActo_MPE bonoActo, Dictionary<string, string> parametrosReporte, decimal? codReporte)
        {
            using (DbContextTransaction transaccion = _pePrestacionContexto.Database.BeginTransaction())
            {
                // The current detail is found by the code inside modelo. State and observations
                // come from the caller, while the date and user come from the server clock and the
                // certificate's user.
                var bonoActoDet = _pePrestacionContexto.BonoActoDet_MPE.FirstOrDefault(x => x.CODBONOACTODET == modelo.BonoActoDetActual.CODBONOACTODET);
                if (bonoActoDet != null)
                {
                    bonoActoDet.ESTADO = modelo.BonoActoDetActual.ESTADO;
                    bonoActoDet.FECHA = DateTime.Now;
                    bonoActoDet.USUARIO = Motor.Certificado.Usuario;
                    bonoActoDet.OBSERVACIONES = modelo.BonoActoDetActual.OBSERVACIONES;

                    _pePrestacionContexto.SaveChanges();
                }

                // A null pasoSiguiente means there is no next step. In that case no detail is
                // created and the header's current step stays as it is.
                if (pasoSiguiente != null)
                {
                    decimal codigo = 0;
                    // The new key is the table-wide maximum plus one. For example, a maximum of 41
                    // gives 42, and an empty table gives 1 because codigo stays 0 before the
                    // pre-increment.
                    if (_pePrestacionContexto.BonoActoDet_MPE.Any()) codigo = _pePrestacionContexto.BonoActoDet_MPE.Max(x => x.CODBONOACTODET);

                    // A new step always starts in state "I" (shown as "Iniciado" or "Esperando
                    // respuesta del GALBEDEX" by SeleccionarBonoActoDetLista), assigned to the
                    // user the caller picked, with no date or acting user yet.
                    var bonoActoDetNuevo = new BonoActoDet_MPE
                    {
                        CODBONOACTODET = ++codigo,
                        CODBONOACTO = modelo.BonoActoDetActual.CODBONOACTO,
                        CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = modelo.UsuarioAsignado
                    };

                    _pePrestacionContexto.BonoActoDet_MPE.Add(bonoActoDetNuevo);
                    _pePrestacionContexto.SaveChanges();

                    // The header is reloaded by the code of the bonoActo argument, not by the
                    // detail's CODBONOACTO. Its current step is then moved to the step just
                    // opened.
                    var bonoActoActual = _pePrestacionContexto.BonoActo_MPE.FirstOrDefault(x => x.CODBONOACTO == bonoActo.CODBONOACTO);
                    if (bonoActoActual != null)
                    {
                        bonoActoActual.CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO;
                        _pePrestacionContexto.SaveChanges();
                    }
                }

                //Motivo de firmas
                if (modelo.Firmar)
                {
                    //Reporte
                    decimal codigo = codReporte.GetValueOrDefault();
                    // A null codReporte becomes 0, and that lookup is expected to fail. Either way
                    // the exception is thrown before Commit, so the step changes above are rolled
                    // back.
                    var reporteActual = _pePrestacionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == codigo);
                    if (reporteActual == null) throw new ApplicationException($"No se encontró un reporte que se pueda firmar. CodReporte: {codigo}");

                    // Marks the report as needing a digital signature. The petition below is then
                    // reset to state "I".
                    reporteActual.REQUIEREFIRMADIGITAL = "S";
                    _pePrestacionContexto.SaveChanges();

                    //Petición
                    codigo = bonoActo.CODPETICION.GetValueOrDefault();
                    var peticionActual = _pePrestacionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codigo);
                    if (peticionActual == null) throw new ApplicationException($"No se encontró una petición que se pueda firmar. CodPeticion: {codigo}");

                    peticionActual.ESTADO = "I";

                    // The literal words "Proyeccion", "RevisionJuridica" and
                    // "RevisionAdministrativa" are replaced in both PARAMXML and PETICION with the
                    // caller's values. All three keys must be in parametrosReporte, or the indexer
                    // throws KeyNotFoundException and nothing is committed.
                    peticionActual.PARAMXML = peticionActual.PARAMXML.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticionActual.PARAMXML = peticionActual.PARAMXML.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticionActual.PARAMXML = peticionActual.PARAMXML.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);
                    peticionActual.PETICION = peticionActual.PETICION.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticionActual.PETICION = peticionActual.PETICION.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticionActual.PETICION = peticionActual.PETICION.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    _pePrestacionContexto.SaveChanges();
                }
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Unlike acceptance, a return only updates the current detail. It opens no next step,
        /// leaves the header's current step alone and uses no explicit transaction. If the detail
        /// is not found, nothing happens.
        /// </summary>
        public void InsertarBonoActoDevolucion(BonoActoDet_M modelo)
        {
            var bonoActoDet = _pePrestacionContexto.BonoActoDet_MPE.FirstOrDefault(x => x.CODBONOACTODET == modelo.BonoActoDetActual.CODBONOACTODET);
            if (bonoActoDet != null)
            {
                bonoActoDet.ESTADO = modelo.BonoActoDetActual.ESTADO;
                bonoActoDet.FECHA = DateTime.Now;
                bonoActoDet.USUARIO = Motor.Certificado.Usuario;
                bonoActoDet.OBSERVACIONES = modelo.BonoActoDetActual.OBSERVACIONES;

                _pePrestacionContexto.SaveChanges();
            }
        }
        #endregion

        #region Bonos Recurso

        public List<BonoRecurso_MPE> SeleccionarBonoRecursoLista(decimal codBonoActo)
        {
            return _pePrestacionContexto.BonoRecurso_MPE.Where(x => x.CODBONOACTO == codBonoActo).ToList();
        }

        public BonoRecurso_MPE SeleccionarBonoRecurso(decimal codAuxilioRecurso)
        {
            // Returns null when no resource row has that code.
            return _pePrestacionContexto.BonoRecurso_MPE.FirstOrDefault(x => x.CODBONORECURSO == codAuxilioRecurso);
        }

        #endregion

        #region Notificación del acto

        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // The notification is joined to its state table to get the state's text. A
            // notification whose state code has no match is not found.
            var datos = (from notificacion in _pePrestacionContexto.ActoNotifiBono_MPE
                         join estado in _pePrestacionContexto.ActoNotifEstado_MPE on notificacion.CODACTONOTIFESTADO equals estado.CODACTONOTIFESTADO
                         where notificacion.CODPRESTACION == codPrestacion && notificacion.CODBONOACTO == codActo
                         select new ActoNotif_M
                         {
                             CodPrestacion = notificacion.CODPRESTACION,
                             CodActo = notificacion.CODBONOACTO,
                             CodActoNotifEstado = notificacion.CODACTONOTIFESTADO,
                             ActoNotifEstado = estado.ACTONOTIFESTADO,
                             FechaCreacion = notificacion.FECHACREACION,
                             FechaNotificacion = notificacion.FECHANOTIFICACION,
                             ActivarEdicto = notificacion.ACTIVAREDICTO,
                             FechaFijacion = notificacion.FECHAFIJACION,
                             FechaDesfijacion = notificacion.FECHADESFIJACION,
                             CodPeticion = notificacion.CODPETICION,
                             EdictoOriginal = notificacion.EDICTOORIGINAL,
                             EdictoArchivo = notificacion.EDICTOARCHIVO,
                             EdictoRuta = notificacion.EDICTORUTA
                         }).FirstOrDefault();

            // When there is no notification, callers get an empty model instead of null.
            if (datos == null) return new ActoNotif_M();

            // ReporteBD is created on the same Motor only to read the petition's file, and it is
            // disposed right after.
            using (var reporteBD = new ReporteBD(Motor))
            {
                if (datos.CodPeticion.HasValue)
                {
                    var archivo = reporteBD.SeleccionarPeticionArchivo(datos.CodPeticion.Value);
                    datos.ArchivoPeticion.CodPeticion = archivo.CODPETICION;
                    datos.ArchivoPeticion.Peticion = archivo.NOMBREARCHIVOCORTO;
                    datos.ArchivoPeticion.Estado = archivo.ESTADO;
                    datos.ArchivoPeticion.Archivo = archivo.ARCHIVO;
                    datos.ArchivoPeticion.ArchivoByte = archivo.ARCHIVOBYTE;
                }
            }

            // The edict file descriptor always gets the codes and the Bono folder name, even when
            // there is no edict file. Its name, path and existence flag are set only below.
            datos.ArchivoEdicto.CodPrestacion = datos.CodPrestacion;
            datos.ArchivoEdicto.CodActo = datos.CodActo;
            datos.ArchivoEdicto.PrestacionCarpeta = PrestacionCarpetaEnum.Bono.Nombre;

            // Inside this branch, Ruta always takes EdictoRuta and Existe is always "S". Blank
            // original or stored names become empty strings.
            if (!string.IsNullOrWhiteSpace(datos.EdictoRuta))
            {
                datos.ArchivoEdicto.NombreOriginal = string.IsNullOrWhiteSpace(datos.EdictoOriginal) ? string.Empty : datos.EdictoOriginal;
                datos.ArchivoEdicto.NombreArchivo = string.IsNullOrWhiteSpace(datos.EdictoArchivo) ? string.Empty : datos.EdictoArchivo;
                datos.ArchivoEdicto.Ruta = string.IsNullOrWhiteSpace(datos.EdictoRuta) ? string.Empty : datos.EdictoRuta;
                datos.ArchivoEdicto.Existe = string.IsNullOrWhiteSpace(datos.EdictoRuta) ? string.Empty : "S";
            }

            return datos;
        }

        public ActoNotifiBono_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // Finds the notification by the prestación and bono act pair and returns null when
            // there is none.
            return _pePrestacionContexto.ActoNotifiBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOACTO == codActo);
        }

        public void ActualizarNotificacionActo(ActoNotifiBono_MPE modelo)
        {
            // Expects a row for the pair to exist. Every listed column is overwritten with
            // modelo's value, including nulls, and FECHACREACION is left as it was.
            var datos = _pePrestacionContexto.ActoNotifiBono_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODBONOACTO == modelo.CODBONOACTO);

            datos.CODACTONOTIFESTADO = modelo.CODACTONOTIFESTADO;
            datos.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            datos.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            datos.FECHAFIJACION = modelo.FECHAFIJACION;
            datos.FECHADESFIJACION = modelo.FECHADESFIJACION;
            datos.CODPETICION = modelo.CODPETICION;
            datos.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            datos.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            datos.EDICTORUTA = modelo.EDICTORUTA;

            _pePrestacionContexto.SaveChanges();
        }
        #endregion
    

        /// <summary>
        /// Bonos en el estado dado cuya última notificación de acto está en el estado de notificación dado, con su entidad.
        /// </summary>
        public List<ValidarSolicitudBono_M> SeleccionarBonoXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            // Loads every bono in the requested state along with its entity code. Their
            // notifications are then fetched in one query, because Contains on the in-memory list
            // of codes becomes a SQL IN.
            var bonos = (from pb in _pePrestacionContexto.PrestacionBono_MPE
                         join p in _pePrestacionContexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                         where pb.CODESTADOPRESTACIONBONO == codEstadoPrestacion
                         select new { pb, p.CODENTIDAD }).ToList();
            var codigos = bonos.Select(x => x.pb.CODPRESTACION).ToList();
            var notificaciones = _pePrestacionContexto.ActoNotifiBono_MPE.Where(x => codigos.Contains(x.CODPRESTACION)).ToList();

            // For each bono, the notification with the highest CODBONOACTO counts as its latest
            // one. The bono is kept only if that latest notification has the requested state. For
            // example, if act 5 is in state 2 and act 7 is in state 3, a request for state 2 drops
            // the bono, and a bono with no notification is always dropped.
            return bonos.Select(x => new ValidarSolicitudBono_M
            {
                PrestacionBono = x.pb,
                ActoNotficacion = notificaciones.Where(n => n.CODPRESTACION == x.pb.CODPRESTACION).OrderByDescending(n => n.CODBONOACTO).FirstOrDefault(),
                CodEntidad = x.CODENTIDAD
            }).Where(x => x.ActoNotficacion != null && x.ActoNotficacion.CODACTONOTIFESTADO == codEstadoNotificacion).ToList();
        }
    }
}

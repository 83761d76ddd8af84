/*
 * Reads and writes the records of a step-based workflow for acts that belong to a prestación, and
 * of the notifications tied to those acts. Each method goes through one context object, which the
 * constructor creates and Dispose releases, so tracked entities and pending changes carry over
 * between calls on the same instance. Queries join act headers and detail rows to their flow step,
 * take the highest code as the latest record, and turn stored states into display text. Acceptance
 * runs its writes inside one transaction: it updates the current detail, can append a detail at
 * the next step and move the header there, and can mark a report and rewrite a petition for
 * signing. Notification methods read or overwrite the act's notification row, and attach the
 * petition file through a separate ReporteBD.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using TrasladoActoDet_M = EvbeLio.PE.Modelo.TrasladoActoDet_M;

namespace EvbeLio.PE.BD
{
    public class TrasladoActoBD : BaseBD
    {
        /// <summary>
        /// Single context shared by every method. It is set in the constructor and set to null in
        /// Dispose, so calling any method after Dispose throws a NullReferenceException.
        /// </summary>
        private PEPrestacionContexto _pePrestacionContexto;

        #region Constructor

        /// <summary>Inicia una nueva instancia de este objeto</summary>
        /// <param name="motor">Motor de ejecución</param>
        public TrasladoActoBD(Motor motor)
            : base(motor)
        {
            // The base constructor runs first, so this.Motor is already assigned when the context
            // is built from it.
            _pePrestacionContexto = new PEPrestacionContexto(this.Motor);
        }

        #endregion

        #region Metodos

        /// <summary>Libera los recursos utilizados en la aplicación</summary>
        /// <param name="disposing">Estado de liberación</param>
        protected override void Dispose(bool disposing)
        {
            // Libera los recursos
            if (disposing)
            {
                // The context is disposed only on the disposing path. The reference is cleared in
                // both cases.
                _pePrestacionContexto.Dispose();
            }

            // Libera los objetos utilizados
            _pePrestacionContexto = null;

            // Libera los recursos de la base
            base.Dispose(disposing);
        }

        #endregion

        #region Metodos públicos

        /// <summary>Selecciona una lista de TrasladoActoItem.</summary>
        /// <returns>Lista de TrasladoActoItem.</returns>
        public List<TrasladoActoItem_M> SeleccionarTrasladoActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            // Inner join, so an act whose CODTRASLADOACTOFLUJO has no matching flow row is left
            // out of the result.
            var query = from aa in this._pePrestacionContexto.TrasladoActo_MPE
                        join aaf in this._pePrestacionContexto.TrasladoActoFlujo_MPE on aa.CODTRASLADOACTOFLUJO equals aaf.CODTRASLADOACTOFLUJO
                        where aa.CODPRESTACION == codPrestacion
                        select new TrasladoActoItem_M
                        {
                            // The act code is copied out so the loop below can look up detail
                            // rows. EsPasoFinal and Paso describe the flow step the header
                            // currently points to.
                            CodTrasladoActo = aa.CODTRASLADOACTO,
                            TrasladoActo = aa,
                            EsPasoFinal = aaf.ESPASOFINAL,
                            Paso = aaf.PASO
                        };

            // Materialized before the loop, because the loop sends one more query per act.
            List<TrasladoActoItem_M> lista = query.ToList();

            foreach (var item in lista)
            {
                // Takes the ESTADO of the detail row with the highest CODTRASLADOACTODET, which is
                // the act's latest detail. It stays null when the act has no detail rows.
                item.EstadoAADet = this._pePrestacionContexto.TrasladoActoDet_MPE
                                                                .Where(x => x.CODTRASLADOACTO == item.CodTrasladoActo)
                                                                .OrderByDescending(x => x.CODTRASLADOACTODET)
                                                                .Select(x => x.ESTADO)
                                                                .FirstOrDefault();
            }

            // The filter runs in memory, after the per-act state lookups. Only the exact value "S"
            // turns it on; the default "" or any other value returns every act. Example: acts
            // whose steps have EsPasoFinal "N" and "S", with soloPasofinal "S", give one item.
            List<TrasladoActoItem_M> ret = (soloPasofinal == "S") ? lista.Where(x => x.EsPasoFinal == "S").ToList() : lista;
            return ret;
        }

        /// <summary>Selecciona una lista de TrasladoActoDetItem.</summary>
        /// <returns>Lista de TrasladoActoDetItem.</returns>
        public List<TrasladoActoDetItem_M> SeleccionarTrasladoActoDetLista(decimal codTrasladoActo)
        {
            // Returns every detail row of the act, each paired with its flow step, with no
            // ordering applied. Rows whose step is missing from the flow table are dropped by the
            // inner join.
            var query = from aad in this._pePrestacionContexto.TrasladoActoDet_MPE
                        join aaf in this._pePrestacionContexto.TrasladoActoFlujo_MPE on aad.CODTRASLADOACTOFLUJO equals aaf.CODTRASLADOACTOFLUJO
                        where aad.CODTRASLADOACTO == codTrasladoActo
                        select new TrasladoActoDetItem_M
                        {
                            // Both entities are kept on the item because the state text below
                            // reads flags from the step as well as the detail's ESTADO.
                            TrasladoActoDet = aad,
                            TrasladoActoFlujo = aaf
                        };

            List<TrasladoActoDetItem_M> ret = query.ToList();
            foreach (TrasladoActoDetItem_M item in ret)
            {
                // The order of these checks matters. "D" reads "Devuelto" whatever the step flags
                // are. An "A" step with both PASOFOMAG and PASOFIRMA set to "S" reads "Aceptado
                // por GALBEDEX", because the GALBEDEX test comes first. Any state other than "I", "D" or
                // "A" yields an empty string. For example, ESTADO "I" with PASOFOMAG "N" gives
                // "Iniciado".
                item.Estado = item.TrasladoActoDet.ESTADO == "I" && item.TrasladoActoFlujo.PASOFOMAG == "N" ? "Iniciado"
                                   : (item.TrasladoActoDet.ESTADO == "I" && item.TrasladoActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX"
                                        : (item.TrasladoActoDet.ESTADO == "D" ? "Devuelto"
                                            : (item.TrasladoActoDet.ESTADO == "A" && item.TrasladoActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX"
                                                : (item.TrasladoActoDet.ESTADO == "A" && item.TrasladoActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas"
                                                    : (item.TrasladoActoDet.ESTADO == "A" ? "Aceptado" : "")))));
            }
            // Estado is set only on the returned items and is never saved back.
            return ret;
        }

        /// <summary>Selecciona un objeto TrasladoActo.</summary>
        /// <param name="codTrasladoActo">Código de la TrasladoActo.</param>
        /// <returns>Objeto TrasladoActo.</returns>
        public TrasladoActo_MPE SeleccionarTrasladoActo(decimal codTrasladoActo)
        {
            // Returns null when no act has that code.
            return this._pePrestacionContexto.TrasladoActo_MPE.FirstOrDefault(x => x.CODTRASLADOACTO == codTrasladoActo);
        }

        /// <summary>Selecciona el último objeto TrasladoActo de una prestación.</summary>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <returns>Objeto TrasladoActo.</returns>
        public TrasladoActo_MPE SeleccionarTrasladoActoCodPrestacion(decimal codPrestacion)
        {
            // The latest act of the prestación is the one with the highest CODTRASLADOACTO.
            // Returns null when the prestación has no acts.
            return this._pePrestacionContexto.TrasladoActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODTRASLADOACTO).FirstOrDefault();
        }

        /// <summary>Selecciona un objeto TrasladoActoDet.</summary>
        /// <param name="codActo">Código de la TrasladoActo.</param>
        /// <returns>Objeto TrasladoActoDet.</returns>
        public TrasladoActoDet_MPE SeleccionarTrasladoActoDet(decimal codActo)
        {
            // codActo is matched against the act code, not the detail code. The result is the
            // act's newest detail row, or null.
            return this._pePrestacionContexto.TrasladoActoDet_MPE.Where(x => x.CODTRASLADOACTO == codActo).OrderByDescending(x => x.CODTRASLADOACTODET).FirstOrDefault();
        }

        /// <summary>Selecciona una lista de TrasladoActoFlujo.</summary>
        /// <returns>Lista de TrasladoActoFlujo.</returns>
        public List<TrasladoActoFlujo_MPE> SeleccionarTrasladoActoFlujoLista()
        {
            // Loads the entire flow-step table with no filter.
            return this._pePrestacionContexto.TrasladoActoFlujo_MPE.ToList();
        }

        /// <summary>Selecciona un objeto Usuario.</summary>
        /// <returns>Objeto Usuario.</returns>
        public Usuario_MH CargarUsuario(string usuario)
        {
            // Looks in the Usuario_MH set. CargarUsuarioGALBEDEX reads Usuario_MFM instead. Both
            // return null when the name is not found.
            return this._pePrestacionContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>Selecciona un objeto Usuario.</summary>
        /// <returns>Objeto Usuario.</returns>
        public Usuario_MFM CargarUsuarioGALBEDEX(string usuario)
        {
            return this._pePrestacionContexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>Selecciona una lista de Usuario de un rol.</summary>
        /// <returns>Lista de Usuario.</returns>
        public List<Usuario_MH> CargarUsuarioLista(string rol)
        {
            // Joins role assignments to users on the user name. A user listed more than once for
            // the role appears more than once in the result.
            var query = from ru in this._pePrestacionContexto.RolUsuario_MH
                        join u in this._pePrestacionContexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                        where ru.ROL == rol
                        select u;

            return query.ToList();
        }

        /// <summary>Actualiza el archivo de un objeto TrasladoActo.</summary>
        /// <param name="codTrasladoActo">Código del TrasladoActo.</param>
        /// <param name="nombreArchivoOriginal">Nombre original del archivo.</param>
        /// <param name="nombreArchivo">Nombre del archivo.</param>
        /// <param name="ruta">Ruta del archivo.</param>
        public void ActualizarTrasladoActo(decimal codTrasladoActo, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            // Actualiza objeto
            TrasladoActo_MPE TrasladoActo = this._pePrestacionContexto.TrasladoActo_MPE.FirstOrDefault(x => x.CODTRASLADOACTO == codTrasladoActo);

            // An unknown code is ignored without an error, and nothing is saved.
            if (TrasladoActo != null)
            {
                TrasladoActo.NOMBREARCHIVOORIGINAL = nombreArchivoOriginal;
                TrasladoActo.NOMBREARCHIVO = nombreArchivo;
                TrasladoActo.RUTA = ruta;

                // SaveChanges writes every pending change tracked by the shared context, not only
                // these three fields.
                this._pePrestacionContexto.SaveChanges();
            }
        }

        /// <summary>Inserta un objeto TrasladoActo.</summary>
        /// <param name="modelo">Objeto TrasladoActo.</param>
        public void InsertarTrasladoActoAceptacion(TrasladoActoDet_M modelo, TrasladoActoFlujo_MPE pasoSiguiente, TrasladoActo_MPE trasladoActo, Dictionary<string, string> parametrosReporte, decimal? codReporte)
        {
            // All SaveChanges calls below run in this transaction. If anything throws before
            // Commit, the using block disposes the transaction uncommitted, so earlier saves in
            // this method are rolled back as well.
            using (var transaccion = this._pePrestacionContexto.Database.BeginTransaction())
            {
                // Actualiza objeto en base de datos
                TrasladoActoDet_MPE TrasladoActo = this._pePrestacionContexto.TrasladoActoDet_MPE.FirstOrDefault(x => x.CODTRASLADOACTODET == modelo.TrasladoActoDetActual.CODTRASLADOACTODET);

                // If the current detail is not found, the update is skipped, but the next step is
                // still appended when pasoSiguiente is given.
                if (TrasladoActo != null)
                {
                    TrasladoActo.ESTADO = modelo.TrasladoActoDetActual.ESTADO;
                    // The date is the server's local time. The user comes from the Motor
                    // certificate, not from modelo.
                    TrasladoActo.FECHA = DateTime.Now;
                    TrasladoActo.USUARIO = this.Motor.Certificado.Usuario;
                    TrasladoActo.OBSERVACIONES = modelo.TrasladoActoDetActual.OBSERVACIONES;

                    this._pePrestacionContexto.SaveChanges();
                }

                if (pasoSiguiente != null)
                {
                    // The new key is the table-wide maximum plus one, or 1 when the table is
                    // empty. Example: a highest CODTRASLADOACTODET of 41 gives 42.
                    decimal CODTRASLADOACTODET = 0;
                    if (this._pePrestacionContexto.TrasladoActoDet_MPE.Any())
                        CODTRASLADOACTODET = this._pePrestacionContexto.TrasladoActoDet_MPE.Max(x => x.CODTRASLADOACTODET);
                    // The new detail always starts in state "I". Its act code comes from modelo's
                    // current detail, not from the trasladoActo parameter.
                    TrasladoActoDet_MPE det = new TrasladoActoDet_MPE()
                    {
                        CODTRASLADOACTODET = CODTRASLADOACTODET + 1,
                        CODTRASLADOACTO = modelo.TrasladoActoDetActual.CODTRASLADOACTO,
                        CODTRASLADOACTOFLUJO = pasoSiguiente.CODTRASLADOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = modelo.UsuarioAsignado
                    };
                    this._pePrestacionContexto.TrasladoActoDet_MPE.Add(det);
                    this._pePrestacionContexto.SaveChanges();

                    // The header is looked up again by trasladoActo's code and pointed at the next
                    // step. That is the step SeleccionarTrasladoActoLista then reports as Paso and
                    // EsPasoFinal.
                    TrasladoActo_MPE td = this._pePrestacionContexto.TrasladoActo_MPE.FirstOrDefault(x => x.CODTRASLADOACTO == trasladoActo.CODTRASLADOACTO);
                    if (td != null)
                    {
                        td.CODTRASLADOACTOFLUJO = pasoSiguiente.CODTRASLADOACTOFLUJO;
                        this._pePrestacionContexto.SaveChanges();
                    }
                }

                // The signing branch runs only when modelo.Firmar is set. It needs both the report
                // and the petition to exist, or the whole transaction is undone.
                if (modelo.Firmar)
                {
                    // A null codReporte is looked up as 0. If no report has that code, the
                    // exception rolls back the detail and header changes made above.
                    decimal codigo = codReporte ?? 0;
                    var rep = this._pePrestacionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == codigo);
                    if (rep == null)
                        throw new ApplicationException(String.Format("No se encontró un reporte que se pueda firmar. CodReporte: {0}", codigo));
                    // Flags the report as needing a digital signature.
                    rep.REQUIEREFIRMADIGITAL = "S";
                    this._pePrestacionContexto.SaveChanges();

                    // The same variable is reused, now holding the petition code taken from the
                    // act, with null turned into 0.
                    codigo = trasladoActo.CODPETICION ?? 0;
                    var peticion = this._pePrestacionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codigo);
                    if (peticion == null)
                        throw new ApplicationException(String.Format("No se encontró una petición que se pueda firmar. CodPeticion: {0}", codigo));
                    // The petition goes back to state "I".
                    peticion.ESTADO = "I";

                    // Replaces every occurrence of each placeholder word with its value. All three
                    // keys must be present in parametrosReporte, or the indexer throws and
                    // everything rolls back. Replacements run in this order, so a value containing
                    // a later placeholder word is replaced again.
                    peticion.PARAMXML = peticion.PARAMXML.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    // The same three substitutions are applied to the PETICION text.
                    peticion.PETICION = peticion.PETICION.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    this._pePrestacionContexto.SaveChanges();
                }

                // Reached only when no exception was thrown, and this is the single point where
                // the work becomes permanent.
                transaccion.Commit();
            }
        }

        /// <summary>Inserta un objeto TrasladoActoDet.</summary>
        /// <param name="modelo">Objeto TrasladoActoDet.</param>
        public void InsertarTrasladoActoDevolucion(TrasladoActoDet_M modelo)
        {
            // Actualiza objeto en base de datos
            TrasladoActoDet_MPE TrasladoActo = this._pePrestacionContexto.TrasladoActoDet_MPE.FirstOrDefault(x => x.CODTRASLADOACTODET == modelo.TrasladoActoDetActual.CODTRASLADOACTODET);

            // Returning an act only updates its current detail. No detail row is added, the header
            // step does not change, and no transaction is opened. An unknown detail code is
            // ignored.
            if (TrasladoActo != null)
            {
                // The state comes from the caller. Together with the date, user and observations,
                // it overwrites what the detail holds.
                TrasladoActo.ESTADO = modelo.TrasladoActoDetActual.ESTADO;
                TrasladoActo.FECHA = DateTime.Now;
                TrasladoActo.USUARIO = this.Motor.Certificado.Usuario;
                TrasladoActo.OBSERVACIONES = modelo.TrasladoActoDetActual.OBSERVACIONES;

                this._pePrestacionContexto.SaveChanges();
            }
        }

        /// <summary>Selecciona una lista de TrasladoRecurso.</summary>
        /// <param name="codTrasladoActo">Código del TrasladoActo.</param>
        /// <returns>Lista de TrasladoRecurso.</returns>
        public List<TrasladoRecurso_MPE> SeleccionarTrasladoRecursoLista(decimal codTrasladoActo)
        {
            // All resources of the act, in no guaranteed order.
            return this._pePrestacionContexto.TrasladoRecurso_MPE.Where(x => x.CODTRASLADOACTO == codTrasladoActo).ToList();
        }

        /// <summary>Selecciona un objeto TrasladoRecurso.</summary>
        /// <param name="codTrasladoRecurso">Código de la TrasladoRecurso.</param>
        /// <returns>Objeto TrasladoRecurso.</returns>
        public TrasladoRecurso_MPE SeleccionarTrasladoRecurso(decimal codTrasladoRecurso)
        {
            // Returns null when the resource code does not exist.
            return this._pePrestacionContexto.TrasladoRecurso_MPE.FirstOrDefault(x => x.CODTRASLADORECURSO == codTrasladoRecurso);
        }
        #endregion

        #region Notificación de acto

        /// <summary>Carga la notificación de un acto.</summary>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <param name="codActo">Código del acto.</param>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // Inner join with the state table, so a notification whose state code has no row there
            // reads as not found. Only the first match is used.
            var notificacion = (from n in this._pePrestacionContexto.ActoNotifiTraslado_MPE
                                join e in this._pePrestacionContexto.ActoNotifEstado_MPE
                                on n.CODACTONOTIFESTADO equals e.CODACTONOTIFESTADO
                                where n.CODPRESTACION == codPrestacion && n.CODTRASLADOACTO == codActo
                                select new ActoNotif_M
                                {
                                    CodPrestacion = n.CODPRESTACION,
                                    CodActo = n.CODTRASLADOACTO,
                                    CodActoNotifEstado = n.CODACTONOTIFESTADO,
                                    ActoNotifEstado = e.ACTONOTIFESTADO,
                                    FechaCreacion = n.FECHACREACION,
                                    FechaNotificacion = n.FECHANOTIFICACION,
                                    ActivarEdicto = n.ACTIVAREDICTO,
                                    FechaFijacion = n.FECHAFIJACION,
                                    FechaDesfijacion = n.FECHADESFIJACION,
                                    CodPeticion = n.CODPETICION,
                                    EdictoOriginal = n.EDICTOORIGINAL,
                                    EdictoArchivo = n.EDICTOARCHIVO,
                                    EdictoRuta = n.EDICTORUTA
                                }).FirstOrDefault();

            // Si encontró la notificación
            if (notificacion != null)
            {
                // Recupera el archivo de la petición
                using (var seguridadConsulta = new ReporteBD(this.Motor))
                {
                    // With no petition code, ArchivoPeticion is left as the model created it.
                    if (notificacion.CodPeticion != null)
                    {
                        // Runs through a separate ReporteBD built on the same Motor. The using
                        // block disposes it after this lookup.
                        var archivoPeticion = seguridadConsulta.SeleccionarPeticionArchivo((decimal)notificacion.CodPeticion);
                        notificacion.ArchivoPeticion.CodPeticion = archivoPeticion.CODPETICION;
                        notificacion.ArchivoPeticion.Peticion = archivoPeticion.NOMBREARCHIVOCORTO;
                        notificacion.ArchivoPeticion.Estado = archivoPeticion.ESTADO;
                        notificacion.ArchivoPeticion.Archivo = archivoPeticion.ARCHIVO;
                        notificacion.ArchivoPeticion.ArchivoByte = archivoPeticion.ARCHIVOBYTE;
                    }
                }

                // Asigna los datos del archivo de edicto
                notificacion.ArchivoEdicto.CodPrestacion = notificacion.CodPrestacion;
                // Whenever the notification exists, the edict file always gets the prestación, the
                // act and the Traslado folder name, even when there is no stored file.
                notificacion.ArchivoEdicto.CodActo = notificacion.CodActo;
                notificacion.ArchivoEdicto.PrestacionCarpeta = PrestacionCarpetaEnum.Traslado.Nombre;
                // The file fields are filled only when a route is stored. Inside this branch
                // EdictoRuta is never blank, so Ruta is the stored route and Existe is always "S".
                if (!string.IsNullOrWhiteSpace(notificacion.EdictoRuta))
                {
                    // A blank original name or stored file name becomes an empty string.
                    notificacion.ArchivoEdicto.NombreOriginal = string.IsNullOrWhiteSpace(notificacion.EdictoOriginal)
                        ? string.Empty : notificacion.EdictoOriginal;
                    notificacion.ArchivoEdicto.NombreArchivo = string.IsNullOrWhiteSpace(notificacion.EdictoArchivo)
                        ? string.Empty : notificacion.EdictoArchivo;
                    notificacion.ArchivoEdicto.Ruta = string.IsNullOrWhiteSpace(notificacion.EdictoRuta)
                        ? string.Empty : notificacion.EdictoRuta;
                    notificacion.ArchivoEdicto.Existe = string.IsNullOrWhiteSpace(notificacion.EdictoRuta)
                        ? string.Empty : "S";
                }
            }

            // Retorna el resultado
            return ((notificacion == null) ? new ActoNotif_M() : notificacion);
        }

        /// <summary>Obtiene la notificación del acto.</summary>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <param name="codActo">Código del acto.</param>
        /// <returns>Notificación del acto.</returns>
        public ActoNotifiTraslado_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // Matches on the prestación and act pair, and returns null when there is no
            // notification.
            return this._pePrestacionContexto.ActoNotifiTraslado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTRASLADOACTO == codActo);
        }

        /// <summary>Actualiza la notificación del acto.</summary>
        /// <param name="modelo">Modelo de la notificación del acto.</param>
        public void ActualizarNotificacionActo(ActoNotifiTraslado_MPE modelo)
        {
            // Actualiza el objeto en la base de datos
            ActoNotifiTraslado_MPE notificacion = this._pePrestacionContexto.ActoNotifiTraslado_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODTRASLADOACTO == modelo.CODTRASLADOACTO);
            // The row must already exist; if the lookup returns null, this first assignment throws
            // and nothing is saved. FECHACREACION is not copied, so the creation date is kept.
            notificacion.CODACTONOTIFESTADO = modelo.CODACTONOTIFESTADO;
            notificacion.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            notificacion.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            notificacion.FECHAFIJACION = modelo.FECHAFIJACION;
            notificacion.FECHADESFIJACION = modelo.FECHADESFIJACION;
            notificacion.CODPETICION = modelo.CODPETICION;
            notificacion.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            notificacion.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            notificacion.EDICTORUTA = modelo.EDICTORUTA;

            // Confirma la operación
            this._pePrestacionContexto.SaveChanges();
        }

        #endregion
    

        /// <summary>
        /// Traslados en el estado dado cuya última notificación de acto está en el estado de notificación dado, con su entidad.
        /// </summary>
        public List<ValidarSolicitudTraslado_M> SeleccionarTrasladoXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            // Materializes every traslado in the given state, together with the entity of its
            // prestación.
            var traslados = (from pt in _pePrestacionContexto.PrestacionTraslado_MPE
                             join p in _pePrestacionContexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                             where pt.CODESTADOPRESTACIONTRASLADO == codEstadoPrestacion
                             select new { pt, p.CODENTIDAD }).ToList();
            // Collects the prestación codes so all their notifications load in one query.
            var codigos = traslados.Select(x => x.pt.CODPRESTACION).ToList();
            // Contains becomes a list filter in the query, and the matching rows are kept in
            // memory for the per-traslado choice below.
            var notificaciones = _pePrestacionContexto.ActoNotifiTraslado_MPE.Where(x => codigos.Contains(x.CODPRESTACION)).ToList();

            // For each traslado, the latest notification is the one with the highest
            // CODTRASLADOACTO. The state filter is then applied to that notification only.
            // Example: notifications for acts 3 (state 2) and 5 (state 1), asked for state 2,
            // exclude the traslado because act 5 is the latest. Traslados without notifications
            // are also excluded.
            return traslados.Select(x => new ValidarSolicitudTraslado_M
            {
                PrestacionTraslado = x.pt,
                ActoNotficacion = notificaciones.Where(n => n.CODPRESTACION == x.pt.CODPRESTACION).OrderByDescending(n => n.CODTRASLADOACTO).FirstOrDefault(),
                CodEntidad = x.CODENTIDAD
            }).Where(x => x.ActoNotficacion != null && x.ActoNotficacion.CODACTONOTIFESTADO == codEstadoNotificacion).ToList();
        }
    }
}

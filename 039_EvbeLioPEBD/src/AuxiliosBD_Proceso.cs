/*
 * Reads and updates auxilio requests through the shared _contexto set up in the constructor part
 * of AuxiliosBD. It covers beneficiaries, salary history, liquidation detail, documents with their
 * observations, step assignments and act notifications, plus lookups of users, roles, aliases and
 * external users. Lookups by code return null (FirstOrDefault) or an empty list when nothing
 * matches, and the Any-based checks return false. Each update method changes tracked entities and
 * then calls SaveChanges, so any other change pending on the same context is written with it.
 * CargarNotificacionActo also opens a ReporteBD on the same Motor to attach the petition file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;
using AuxilioDocumentoObservacion = EvbeLio.PE.Modelo.AuxilioDocumentoObservacion;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : BaseBD
    {
        /// <summary>
        /// Subtipo de prestación de auxilio por código
        /// </summary>
        public TipoPrestacionAuxilio_MPE SeleccionarTipoPrestacion(decimal codSubTipoPrestacion)
        {
            // Subtypes live in the same table as types: the subtype code is matched against
            // CODTIPOPRESTACION, the same key that TupleAuxilioEstadoLista joins
            // CODSUBTIPOPRESTACION to.
            return _contexto.TipoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codSubTipoPrestacion);
        }

        public AuxilioBeneficiario_MPE SeleccionarAuxilioBeneficiario(decimal codAuxilioBeneficiario)
        {
            return _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
        }

        public List<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiarioLista(decimal codPrestacion)
        {
            // The query runs at once; an unknown prestación gives an empty list, not null.
            return _contexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Mensaje del pago en el beneficiario; sin beneficiario (-1), en el auxilio
        /// </summary>
        public void ActualizarMensajePago(decimal codPrestacion, decimal codAuxilioBeneficiario, string mensaje)
        {
            // -1 is the marker for no beneficiary: any other value targets the AuxilioBeneficiario
            // row, and -1 targets the Auxilio row of codPrestacion. For example, (100, 7, m)
            // writes m on beneficiary 7, and (100, -1, m) writes it on the auxilio of prestación
            // 100.
            if (codAuxilioBeneficiario != -1)
            {
                var beneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                if (beneficiario != null) beneficiario.MENSAJEPAGO = mensaje;
            }
            else
            {
                var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (auxilio != null) auxilio.MENSAJEPAGO = mensaje;
            }
            // Runs even when no row matched; in that case only changes already pending on
            // _contexto are written.
            _contexto.SaveChanges();
        }

        public void ActualizarNoTieneDerecho(decimal codAuxilioBeneficiario, string noTieneDerecho)
        {
            // Expects the beneficiary to exist. The flag is stored exactly as passed, and
            // CargarListaBeneficiarios treats "S" as without right.
            var beneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            beneficiario.NOTIENEDERECHO = noTieneDerecho;
            _contexto.SaveChanges();
        }

        public void ActualizarSuspendido(decimal codAuxilioBeneficiario, string suspendido)
        {
            // Stores the suspension flag as given, with the same lookup and save pattern as
            // ActualizarNoTieneDerecho.
            var beneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            beneficiario.SUSPENDIDO = suspendido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Cambia el usuario de la asignación de la prestación en ese paso
        /// </summary>
        public void ActualizarAuxilioAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            // The row is found by both the prestación and the assignment code, so the same
            // assignment code under another prestación is not touched.
            var asignacion = _contexto.AuxilioAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODAUXILIOASIGNACION == modelo.CODAUXILIOASIGNACION);
            asignacion.CODESTADOPRESTACION = modelo.CODESTADOPRESTACION;
            asignacion.USUARIO = modelo.USUARIO;
            // Only the state and the user come from the model. FECHA and QUIEN are set from the
            // server clock and the session user of Motor.Certificado, whatever the model carries.
            asignacion.FECHA = DateTime.Now;
            asignacion.QUIEN = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Usuario activo de la entidad (Galbedex); null si no está o está inactivo
        /// </summary>
        public EvbeLio.FM.Modelo.Usuario_MFM UsuariosGalbedex(string usuario)
        {
            // INACTIVO must be exactly "N"; any other value, null included, counts as not active.
            return _contexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario && x.INACTIVO == "N");
        }

        /// <summary>
        /// Usuario activo de la secretaría (SED); null si no está o está inactivo
        /// </summary>
        public Usuario_MH UsuariosSED(string usuario)
        {
            // Same rule as UsuariosGalbedex, applied to the Usuario_MH table.
            return _contexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario && x.INACTIVO == "N");
        }

        public bool ExistePrestacion(decimal codPrestacion)
        {
            return _contexto.Prestacion_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public TipoTramiteAuxilio_MPE SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _contexto.TipoTramiteAuxilio_MPE.FirstOrDefault(x => x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// Salida del alias para esa entrada; error si el par no está configurado
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            // Entrada and alias must both match exactly. The exception message carries both codes,
            // for example "Alias:A1/entrada:05 no esta configurado".
            var alias = _contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            if (alias == null) throw new ApplicationException($"Alias:{codAliasNumero}/entrada:{codEntrada} no esta configurado");
            return alias.CODSALIDA;
        }

        public bool ExisteEmpleadoXVinculacionEstado(decimal codEmpleado, decimal codVinculacionEstado)
        {
            // True if any vinculación of the employee is in that state, whichever one it is.
            return _contexto.Vinculacion_MPP.Any(x => x.CODEMPLEADO == codEmpleado && x.CODVINCULACIONESTADO == codVinculacionEstado);
        }

        /// <summary>
        /// Hay otra solicitud del empleado, del mismo tipo y subtipo, en alguno de esos estados
        /// </summary>
        public bool ExisteSolicitudAuxilio(decimal codEmpleado, decimal codTipoPrestacion, decimal codSubTipoPrestacion, List<decimal> estados)
        {
            // The join on CODPRESTACION ties each auxilio to its prestación so it can be filtered
            // by employee. estados acts as an IN list, so an empty list always gives false.
            return (from pe in _contexto.Prestacion_MPE
                    join au in _contexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && au.CODTIPOPRESTACION == codTipoPrestacion
                    && au.CODSUBTIPOPRESTACION == codSubTipoPrestacion && estados.Contains(au.CODESTADOPRESTACION)
                    select au).Any();
        }

        public List<HistoriaSalarialAuxilio_MPE> SeleccionarHistoriaSalarial(decimal codPrestacion)
        {
            return _contexto.HistoriaSalarialAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacion(decimal codPrestacion)
        {
            return _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public UsuarioExterno_MPE ObtenerUsuarioExterno(decimal codTipoDocumento, string numeroDocumento)
        {
            return _contexto.UsuarioExterno_MPE.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// Solicitudes de auxilio del empleado con su estado y su subtipo
        /// </summary>
        public List<Tuple<Prestacion_MPE, Auxilio_MPE, EstadoPrestacionAuxilio_MPE, TipoPrestacionAuxilio_MPE>> TupleAuxilioEstadoLista(decimal codEmpleado)
        {
            // These are inner joins: an auxilio whose state code or subtype code has no row in its
            // catalog is left out of the result.
            var lista = (from pe in _contexto.Prestacion_MPE
                         join au in _contexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                         join es in _contexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION
                         join tp in _contexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado
                         select new { pe, au, es, tp }).ToList();
            // The query is run with ToList first, and the tuples are built in memory from the
            // anonymous rows, so Tuple.Create is not part of the database query.
            return lista.Select(x => Tuple.Create(x.pe, x.au, x.es, x.tp)).ToList();
        }

        /// <summary>
        /// Solicitudes anteriores del empleado del mismo tipo, subtipo y trámite en esos estados
        /// </summary>
        public List<Auxilio_MPE> AuxiliosAnterioresRechazados(decimal codEmpleado, decimal codTipoPrestacion, decimal codSubTipoPrestacion, decimal codTipoTramite, List<decimal> estados)
        {
            // Which states count is set by the caller's estados list; with an empty list the
            // result is empty.
            return (from pe in _contexto.Prestacion_MPE
                    join au in _contexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && au.CODTIPOPRESTACION == codTipoPrestacion
                    && au.CODSUBTIPOPRESTACION == codSubTipoPrestacion && au.CODTIPOTRAMITE == codTipoTramite
                    && estados.Contains(au.CODESTADOPRESTACION)
                    select au).ToList();
        }

        #region Beneficiarios

        /// <summary>
        /// Beneficiarios de la prestación; con el filtro, sin los marcados sin derecho ("S")
        /// </summary>
        public List<AuxilioBeneficiario_MPE> CargarListaBeneficiarios(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            // The filter runs in memory after every beneficiary of the prestación is loaded. Only
            // NOTIENEDERECHO "S" is dropped: for beneficiaries {A:"S", B:"N", C:null}, the
            // filtered list gives B and C.
            var result = _contexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (filtrarTieneDerecho)
                result = result.Where(x => x.NOTIENEDERECHO != "S").ToList();
            return result;
        }

        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            var entidad = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codBeneficiario);
            _contexto.AuxilioBeneficiario_MPE.Remove(entidad);
            _contexto.SaveChanges();
        }

        public void ActualizarUltimaInconsistencia(decimal codAuxilioBeneficiario, string inconsistencia)
        {
            var beneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            // Overwrites the last inconsistency; the earlier text is not kept.
            beneficiario.ULTIMAINCONSISTENCIA = inconsistencia;
            _contexto.SaveChanges();
        }

        public List<AuxilioBeneficiarioControl_MPE> SeleccionarAuxilioBeneficiarioControlLista()
        {
            // Both control lists come sorted by ORDEN, ascending.
            return _contexto.AuxilioBeneficiarioControl_MPE.OrderBy(x => x.ORDEN).ToList();
        }

        public List<AuxilioPorcentajeControl_MPE> SeleccionarAuxilioPorcentajeControlLista()
        {
            return _contexto.AuxilioPorcentajeControl_MPE.OrderBy(x => x.ORDEN).ToList();
        }
        #endregion

        /// <summary>
        /// Borra la historia salarial cargada para la prestación y la deja marcada sin historia
        /// </summary>
        public void EliminarHistoriaSalarial(decimal codPrestacion)
        {
            // The row removal and the HISTORIASALARIAL = "N" flag are written in the single
            // SaveChanges below, so they are stored together. If there is no auxilio row, the
            // history is still deleted.
            var items = _contexto.HistoriaSalarialAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            _contexto.HistoriaSalarialAuxilio_MPE.RemoveRange(items);
            var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (auxilio != null) auxilio.HISTORIASALARIAL = "N";
            _contexto.SaveChanges();
        }

        #region Documentos

        public List<PrestacionDocAuxilio_MPE> BuscarDocumentos(decimal codPrestacion)
        {
            return _contexto.PrestacionDocAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Keyed by prestación and document type; only the first matching row is returned.
            return _contexto.PrestacionDocAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Reuses BuscarDocumento; a missing document is a no-op, with no save.
            var entidad = BuscarDocumento(codPrestacion, codTipoDocumento);
            if (entidad != null)
            {
                _contexto.PrestacionDocAuxilio_MPE.Remove(entidad);
                _contexto.SaveChanges();
            }
        }

        public void GuardarDocumento(PrestacionDocAuxilio_MPE modelo)
        {
            // The model is added as given, keys included, and saved at once.
            _contexto.PrestacionDocAuxilio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // All four values must match, the phase included, for a criterion row to count.
            return _contexto.PresDocAuxCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        public List<AuxilioDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Projected into AuxilioDocumentoObservacion inside the query, so only the five mapped
            // columns are read.
            return _contexto.PrestacionDocObs_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(o => new AuxilioDocumentoObservacion
                {
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observaciones = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                }).ToList();
        }

        /// <summary>
        /// FECHA y USUARIO salen del servidor y la sesión
        /// </summary>
        public void InsertarObservaciones(AuxilioDocumentoObservacion modelo)
        {
            // The new key is the maximum over the whole table plus one, not per prestación. With a
            // highest CODPRESTACIONDOCOBS of 41, the new row gets 42; an empty table gives 1 (0 +
            // 1).
            decimal actual = _contexto.PrestacionDocObs_MPE.Any() ? _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS) : 0;
            _contexto.PrestacionDocObs_MPE.Add(new PrestacionDocObs_MPE
            {
                CODPRESTACIONDOCOBS = actual + 1,
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observaciones,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            });
            _contexto.SaveChanges();
        }
        #endregion

        /// <summary>
        /// El usuario tiene el rol del estado de la prestación (asignación-subtipo-trámite)
        /// </summary>
        public bool ValidarUsuarioRolXPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
            // Checks only that the role-user pair exists in RolUsuario_MH; the caller decides
            // which role applies to the prestación's state.
            return _contexto.RolUsuario_MH.Any(x => x.ROL == rolUsuario && x.USUARIO == usuarioAsignado);
        }

        #region Notificación del acto

        public ActoNotifAuxilio_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // Returns the tracked entity, or null if that act of the prestación has no
            // notification row.
            return _contexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == codActo);
        }

        public void ActualizarNotificacionActo(ActoNotifAuxilio_MPE modelo)
        {
            // Expects the notification row to exist. Keys and FECHACREACION stay as stored. Each
            // other field listed below is replaced by the model's value, null included.
            var item = _contexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODAUXILIOACTO == modelo.CODAUXILIOACTO);
            item.CODACTONOTIFESTADO = modelo.CODACTONOTIFESTADO;
            item.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            item.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            item.FECHAFIJACION = modelo.FECHAFIJACION;
            item.FECHADESFIJACION = modelo.FECHADESFIJACION;
            item.CODPETICION = modelo.CODPETICION;
            item.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            item.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            item.EDICTORUTA = modelo.EDICTORUTA;
            item.FECHAHORAACEPTATERMINO = modelo.FECHAHORAACEPTATERMINO;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Auxilios en ese estado cuya notificación del acto está en ese estado de notificación, con su entidad.
        /// </summary>
        public List<ValidarSolicitudAuxilio_M> SeleccionarAuxiliosXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            // The notification is joined on CODPRESTACION only, not on the act, so a prestación
            // with two matching notifications yields two rows with the same auxilio.
            return (from au in _contexto.Auxilio_MPE
                    join pe in _contexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                    join an in _contexto.ActoNotifAuxilio_MPE on au.CODPRESTACION equals an.CODPRESTACION
                    where au.CODESTADOPRESTACION == codEstadoPrestacion && an.CODACTONOTIFESTADO == codEstadoNotificacion
                    select new ValidarSolicitudAuxilio_M
                    {
                        Auxilio = au,
                        ActoNotficacion = an,
                        CodEntidad = pe.CODENTIDAD
                    }).ToList();
        }

        /// <summary>
        /// Notificación del acto del auxilio con su estado, el archivo de la petición y el del edicto; un modelo vacío si no hay.
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // The inner join with ActoNotifEstado_MPE supplies the state name; a notification
            // whose state code has no catalog row is treated as not found.
            var datos = (from notificacion in _contexto.ActoNotifAuxilio_MPE
                         join estado in _contexto.ActoNotifEstado_MPE on notificacion.CODACTONOTIFESTADO equals estado.CODACTONOTIFESTADO
                         where notificacion.CODPRESTACION == codPrestacion && notificacion.CODAUXILIOACTO == codActo
                         select new ActoNotif_M
                         {
                             CodPrestacion = notificacion.CODPRESTACION,
                             CodActo = notificacion.CODAUXILIOACTO,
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

            // Returns a new empty model rather than null, so callers get an object in every case.
            if (datos == null) return new ActoNotif_M();

            // ReporteBD is opened on the same Motor and disposed when the block ends, whether or
            // not a petition is linked.
            using (var reporteBD = new ReporteBD(Motor))
            {
                // Only notifications with a CODPETICION get their petition file copied into
                // ArchivoPeticion, bytes included.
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

            // The edicto descriptor always gets the prestación, the act and the Auxilio folder
            // name, even when no edicto is stored.
            datos.ArchivoEdicto.CodPrestacion = datos.CodPrestacion;
            datos.ArchivoEdicto.CodActo = datos.CodActo;
            datos.ArchivoEdicto.PrestacionCarpeta = PrestacionCarpetaEnum.Auxilio.Nombre;

            // A blank EdictoRuta means no edicto file: Existe is not set to "S" and the name
            // fields are left unset. With a route present, blank names become empty strings.
            if (!string.IsNullOrWhiteSpace(datos.EdictoRuta))
            {
                datos.ArchivoEdicto.NombreOriginal = string.IsNullOrWhiteSpace(datos.EdictoOriginal) ? string.Empty : datos.EdictoOriginal;
                datos.ArchivoEdicto.NombreArchivo = string.IsNullOrWhiteSpace(datos.EdictoArchivo) ? string.Empty : datos.EdictoArchivo;
                datos.ArchivoEdicto.Ruta = datos.EdictoRuta;
                datos.ArchivoEdicto.Existe = "S";
            }

            return datos;
        }
        #endregion
    }
}

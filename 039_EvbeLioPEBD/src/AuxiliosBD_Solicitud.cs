/*
 * Reads and writes auxilio requests through the shared `_contexto` data context, which this
 * partial class gets from BaseBD. CrearPrestacionAuxilio and Desistir each run inside their own
 * database transaction. In CrearPrestacionAuxilio, every child row takes its key from the
 * prestación inserted first; in Desistir, the auxilio and prestación are changed before the step
 * history. The loaders build on each other: CargarSolicitudAuxilio reuses CargarInformacionGeneral
 * for catalog names and CargarBeneficiarios for the payee list. CargarFiltro and
 * CargarFiltroReparto build one query, add a condition only for each filter that carries a value,
 * and run it once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using SolicitudAuxilio_M = EvbeLio.PE.Modelo.SolicitudAuxilio_M;
using AuxilioBeneficiario_L = EvbeLio.PE.Modelo.AuxilioBeneficiario_L;
using AuxilioDocumento = EvbeLio.PE.Modelo.AuxilioDocumento;
using PEFiltroReparto = EvbeLio.PE.Modelo.PEFiltroReparto;
using PEFiltroRepartoItem = EvbeLio.PE.Modelo.PEFiltroRepartoItem;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using Prestacion_M = EvbeLio.PE.Modelo.Prestacion_M;
using Auxilio_M = EvbeLio.PE.Modelo.Auxilio_M;
using PrestacionInfo_M = EvbeLio.PE.Modelo.PrestacionInfo_M;
using AuxilioApoderado_M = EvbeLio.PE.Modelo.AuxilioApoderado_M;
using AuxilioSolicitanteExterno_M = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_M;
using AuxilioDocumentoCriterio = EvbeLio.PE.Modelo.AuxilioDocumentoCriterio;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Solicitud de auxilio: creación, consulta de la solicitud, beneficiarios, documentos, filtros y desistimiento
    /// </summary>
    public partial class AuxiliosBD : BaseBD
    {
        /// <summary>
        /// Crea la prestación, su información, el auxilio, el solicitante externo (si trae documento) y el primer paso, en una transacción
        /// </summary>
        public decimal CrearPrestacionAuxilio(Prestacion_MPE prestacion, Auxilio_MPE auxilio, PrestacionInfo_MPE prestacionInfo,
            ProcesoPrestacionAuxilio_MPE procesoPrestacion, AuxilioSolicitanteExterno_MPE solicitante)
        {
            // The transaction is disposed by the using block, so any exception before Commit
            // leaves it uncommitted and the inserts already made are rolled back together.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // The prestación goes in first because every later row copies
                // prestacion.CODPRESTACION, which is read right after this call and must already
                // hold the row's key.
                Insertar(prestacion);

                // The info, the auxilio, the external applicant and the first step all share the
                // prestación's key, so they must be inserted after Insertar(prestacion).
                prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacionInfo);

                auxilio.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarAuxilio(auxilio);

                // The external applicant row is written only when an object was passed and it
                // carries a document number; a null solicitante or a null NUMDOCUMENTO skips it
                // without error.
                if (solicitante != null && solicitante.NUMDOCUMENTO != null)
                {
                    solicitante.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarSolicitante(solicitante);
                }

                // The first step row is inserted last, after the auxilio, so the step history
                // starts only once the auxilio it describes exists.
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);

                // Nothing is kept unless Commit runs, and the returned key is the one set on the
                // prestación by the first insert.
                transaccion.Commit();
                return prestacion.CODPRESTACION;
            }
        }

        /// <summary>
        /// Desiste el auxilio: queda Desistida/Finalizado, el último paso se cierra como Rechazado y se agrega el paso final
        /// </summary>
        public void Desistir(Desistimiento_M modelo)
        {
            // The auxilio update, the prestación update, the closing of the last step and the new
            // Finalizado step are committed together or not at all.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // The auxilio leaves the request flow: its state becomes Desistida, its step
                // becomes Finalizado, and FECHAESTADO takes the local clock time, which the
                // reparto list orders by.
                var auxilio = SeleccionarAuxilio(modelo.CodPrestacion);
                auxilio.CODMOTIVODESISTIMIENTO = modelo.CodMotivoDesistimiento;
                auxilio.OBSDESISTIMIENTO = modelo.ObsDesistimiento;
                auxilio.CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.Desistida.Id;
                auxilio.CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id;
                auxilio.FECHAESTADO = DateTime.Now;

                // The prestación records who desisted; a blank or whitespace UsuarioDesiste falls
                // back to Motor.Certificado.Usuario. For example, "  " gives
                // Motor.Certificado.Usuario, while a non-blank name is kept as it is.
                var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CodPrestacion);
                prestacion.USUARIODESISTE = string.IsNullOrWhiteSpace(modelo.UsuarioDesiste) ? Motor.Certificado.Usuario : modelo.UsuarioDesiste;
                prestacion.FECHADESISTE = DateTime.Now;
                // This save writes the auxilio and prestación changes before the step history is
                // touched, but both remain inside the open transaction.
                _contexto.SaveChanges();

                // The last step is read before the new Finalizado row is added, so LastOrDefault
                // picks the step that was open when the desistimiento started, not the one added
                // below.
                var procesoPrestacion = SeleccionarProcesosPrestacion(modelo.CodPrestacion).LastOrDefault();
                // The previous step is closed as Rechazado, and the new step below is created
                // already Resuelto, so the history ends with a resolved Finalizado step.
                ActualizarProcesoPrestacion(procesoPrestacion.CODPROCESOPRESTACION, (decimal)EstadoPasoAuxilioEnum.Rechazado.Id);

                // The new step's key comes from ObtenerConsecutivoProcesoPrestacion rather than
                // from the database, and it is stamped with the certificate user, not with
                // UsuarioDesiste.
                _contexto.ProcesoPrestacionAuxilio_MPE.Add(new ProcesoPrestacionAuxilio_MPE
                {
                    CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                    CODPRESTACION = modelo.CodPrestacion,
                    CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id,
                    CODESTADOPASO = (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                    CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.Desistida.Id,
                    FECHACREA = DateTime.Now,
                    USUARIOCREA = Motor.Certificado.Usuario
                });
                // This second save writes the closed step and the new step; if it throws, the
                // first save is rolled back with it when the transaction is disposed.
                _contexto.SaveChanges();

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Encabezado del auxilio (tipo, subtipo, trámite, estado, radicado)
        /// </summary>
        public InformacionGeneralAuxilio CargarInformacionGeneral(decimal codPrestacion)
        {
            // Only the join to the prestación is inner, so a missing prestación yields null; the
            // type, subtype, procedure and state catalogs are left joins. A code without a catalog
            // row therefore yields a null name instead of dropping the auxilio.
            return (from au in _contexto.Auxilio_MPE
                    join pe in _contexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                    join tp in _contexto.TipoPrestacionAuxilio_MPE on au.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                    from tp in tipos.DefaultIfEmpty()
                    join st in _contexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals st.CODTIPOPRESTACION into subtipos
                    from st in subtipos.DefaultIfEmpty()
                    join tt in _contexto.TipoTramiteAuxilio_MPE on au.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                    from tt in tramites.DefaultIfEmpty()
                    join es in _contexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                    from es in estados.DefaultIfEmpty()
                    where au.CODPRESTACION == codPrestacion
                    select new InformacionGeneralAuxilio
                    {
                        // The subtype name is looked up in the same TipoPrestacionAuxilio_MPE
                        // table as the type, matching CODSUBTIPOPRESTACION against
                        // CODTIPOPRESTACION.
                        CodTipoPrestacion = au.CODTIPOPRESTACION,
                        TipoPrestacion = tp.TIPOPRESTACION,
                        CodSubTipoPrestacion = au.CODSUBTIPOPRESTACION,
                        SubTipoPrestacion = st.TIPOPRESTACION,
                        CodTipoTramite = au.CODTIPOTRAMITE,
                        TipoTramite = tt.TIPOTRAMITE,
                        CodEstadoPrestacion = au.CODESTADOPRESTACION,
                        EstadoPrestacion = es.ESTADOPRESTACION,
                        NumRadicado = au.NUMRADICADO,
                        RadicadoPorOficio = pe.RADICADOPOROFICIO,
                        FechaSolicitud = pe.FECHACREACION
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Solicitud completa del auxilio: prestación, auxilio, información, apoderado, solicitante externo y beneficiarios
        /// </summary>
        public SolicitudAuxilio_M CargarSolicitudAuxilio(decimal codPrestacion)
        {
            // Both the prestación and the auxilio are required. Info, header, step, apoderado and
            // external applicant are optional and are simply left unset when absent.
            var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (prestacion == null || auxilio == null)
                throw new ApplicationException("Prestación no encontrada");
            // The header is loaded only for its catalog names; the codes themselves are copied
            // from the auxilio row below, so `general?.` covers a header query that finds nothing.
            var info = SeleccionarPrestacionInfo(codPrestacion);
            var general = CargarInformacionGeneral(codPrestacion);
            // The current step is taken as the last element SeleccionarProcesosPrestacion returns.
            // With no steps, CodProcesoPrestacion and CodEstadoPaso both fall back to 0.
            var proceso = SeleccionarProcesosPrestacion(codPrestacion).LastOrDefault();

            // TxtDisminucionCapLab is the text form of the decimal, and a null DISMININUCIONCAPLAB
            // stays null instead of becoming an empty string.
            var modelo = new SolicitudAuxilio_M
            {
                Prestacion = new Prestacion_M
                {
                    CodPrestacion = prestacion.CODPRESTACION,
                    CodProcesoPrestacion = proceso?.CODPROCESOPRESTACION ?? 0,
                    CodEmpleado = prestacion.CODEMPLEADO,
                    UsuarioDesiste = prestacion.USUARIODESISTE,
                    FechadDesiste = prestacion.FECHADESISTE,
                    CodEntidad = prestacion.CODENTIDAD
                },
                Auxilio = new Auxilio_M
                {
                    CodTipoPrestacion = auxilio.CODTIPOPRESTACION,
                    TipoPrestacion = general?.TipoPrestacion,
                    CodSubTipoPrestacion = auxilio.CODSUBTIPOPRESTACION,
                    SubTipoPrestacion = general?.SubTipoPrestacion,
                    CodTipoTramite = auxilio.CODTIPOTRAMITE,
                    TipoTramite = general?.TipoTramite,
                    CodSolicitante = auxilio.CODSOLICITANTE,
                    Solicitante = auxilio.SOLICITANTE,
                    FechaOcurrenciaEvento = auxilio.FECHAOCURRENCIAEVENTO,
                    Fechadictamen = auxilio.FECHADICTAMEN,
                    DisminucionCapLab = auxilio.DISMININUCIONCAPLAB,
                    TxtDisminucionCapLab = auxilio.DISMININUCIONCAPLAB?.ToString(),
                    CodProcesoPaso = auxilio.CODPROCESOPASO,
                    CodEstadoPrestacion = auxilio.CODESTADOPRESTACION,
                    FechaEstado = auxilio.FECHAESTADO,
                    NumRadicado = auxilio.NUMRADICADO,
                    FechaRadicado = auxilio.FECHARADICADO,
                    ValorGastos = auxilio.VALORGASTOS,
                    CodCausaFallecimiento = auxilio.CODCAUSAFALLECIMIENTO,
                    FechaPrescripcion = auxilio.FECHAPRESCRIPCION,
                    MesCodPresPen = auxilio.MESCODPRESPEN
                },
                CodEstadoPaso = proceso?.CODESTADOPASO ?? 0,
                Beneficiarios = CargarBeneficiarios(codPrestacion)
            };

            // PrestacionInfo is left null when no info row exists, so callers must check it before
            // reading names or bank data.
            if (info != null)
            {
                // Each Confirmar field, for email and account number here, is filled with the
                // stored value, so a form loaded from saved data starts with matching confirmation
                // fields.
                modelo.PrestacionInfo = new PrestacionInfo_M
                {
                    Nombre1 = info.NOMBRE1,
                    Nombre2 = info.NOMBRE2,
                    Apellido1 = info.APELLIDO1,
                    Apellido2 = info.APELLIDO2,
                    CodTipoDocumento = info.CODTIPODOCUMENTO,
                    NumDocumento = info.NUMDOCUMENTO,
                    FechaNacimiento = info.FECHANACIMIENTO,
                    Edad = info.EDAD,
                    Direccion = info.DIRECCION,
                    CodCiudadResidencia = info.CODCIUDADRESIDENCIA,
                    Email = info.EMAIL,
                    EmailConfirmar = info.EMAIL,
                    Telefono = info.TELEFONO,
                    CodCargoEmpresa = info.CODCARGOEMPRESA,
                    CargoEmpresa = info.CARGOEMPRESA,
                    CodCargoNivel = info.CODCARGONIVEL,
                    CargoNivel = info.CARGONIVEL,
                    CodDependencia = info.CODDEPENDENCIA,
                    Dependencia = info.DEPENDENCIA,
                    CodCiudadUbicacionLaboral = info.CODCIUDADUBICACIONLABORAL,
                    CodBanco = info.CODBANCO,
                    CodCuentaTipo = info.CODCUENTATIPO,
                    NumeroCuenta = info.NUMEROCUENTA,
                    NumeroCuentaConfirmar = info.NUMEROCUENTA
                };
            }

            // The apoderado block is built only when an apoderado row exists; its EmailConfirmar
            // is likewise copied from EMAIL.
            var apoderado = SeleccionarAuxilioApoderado(codPrestacion);
            if (apoderado != null)
            {
                modelo.Apoderado = new AuxilioApoderado_M
                {
                    Apellido1 = apoderado.APELLIDO1,
                    Apellido2 = apoderado.APELLIDO2,
                    Nombre1 = apoderado.NOMBRE1,
                    Nombre2 = apoderado.NOMBRE2,
                    CodTipoDocumento = apoderado.CODTIPODOCUMENTO,
                    NumDocumento = apoderado.NUMDOCUMENTO,
                    NumTarjetaProfesional = apoderado.NUMTARJETAPROFESIONAL,
                    NoEsAbogadoRelacion = apoderado.NOESABOGADORELACION,
                    Direccion = apoderado.DIRECCION,
                    CodCiudad = apoderado.CODCIUDAD,
                    Telefono = apoderado.TELEFONO,
                    Email = apoderado.EMAIL,
                    EmailConfirmar = apoderado.EMAIL
                };
            }

            // The external applicant block is filled only when SeleccionarSolicitanteExterno
            // returns a row; otherwise SolicitanteExterno stays unset.
            var solicitante = SeleccionarSolicitanteExterno(codPrestacion);
            if (solicitante != null)
            {
                modelo.SolicitanteExterno = new AuxilioSolicitanteExterno_M
                {
                    Persona = solicitante.PERSONA,
                    Apellido1 = solicitante.APELLIDO1,
                    Apellido2 = solicitante.APELLIDO2,
                    Nombre1 = solicitante.NOMBRE1,
                    Nombre2 = solicitante.NOMBRE2,
                    RazonSocial = solicitante.RAZONSOCIAL,
                    CodTipoDocumento = solicitante.CODTIPODOCUMENTO,
                    NumDocumento = solicitante.NUMDOCUMENTO,
                    Direccion = solicitante.DIRECCION,
                    CodCiudad = solicitante.CODCIUDAD,
                    Email = solicitante.EMAIL,
                    EmailConfirmar = solicitante.EMAIL,
                    Telefono = solicitante.TELEFONO,
                    CodParentesco = solicitante.CODPARENTESCO
                };
            }

            // The beneficiary list was already filled inside the initializer through
            // CargarBeneficiarios, so it is present even when the optional blocks above are not.
            return modelo;
        }

        /// <summary>
        /// Beneficiarios del auxilio con los nombres de tipo de documento, parentesco, banco y tipo de cuenta
        /// </summary>
        public List<AuxilioBeneficiario_L> CargarBeneficiarios(decimal codPrestacion)
        {
            // The four catalogs are read whole into memory once, so each beneficiary's names are
            // resolved by in-memory lookups instead of one query per beneficiary.
            var beneficiarios = SeleccionarAuxilioBeneficiarioLista(codPrestacion);
            var tiposDocumento = _contexto.TipoDocumento_MPP.ToList();
            var parentescos = _contexto.Parentesco_MPP.ToList();
            var bancos = _contexto.Banco_MPE.ToList();
            var cuentaTipos = _contexto.CuentaTipo_MPE.ToList();

            // Beneficiaries come out in CODAUXILIOBENEFICIARIO order. A code with no catalog entry
            // gives a null name, and the representative's bank and account type use the same
            // catalogs as the holder's.
            return beneficiarios.OrderBy(x => x.CODAUXILIOBENEFICIARIO).Select(x => new AuxilioBeneficiario_L
            {
                CodAuxilioBeneficiario = x.CODAUXILIOBENEFICIARIO,
                TipoDocumento = tiposDocumento.FirstOrDefault(t => t.CODTIPODOCUMENTO == x.CODTIPODOCUMENTO)?.TIPODOCUMENTO,
                NumDocumento = x.NUMDOCUMENTO,
                NombreCompleto = x.NOMBRECOMPLETO,
                FechaNacimiento = x.FECHANACIMIENTO,
                Parentesco = parentescos.FirstOrDefault(p => p.CODPARENTESCO == x.CODPARENTESCO)?.PARENTESCO,
                Banco = bancos.FirstOrDefault(b => b.CODBANCO == x.CODBANCO)?.BANCO,
                CuentaTipo = cuentaTipos.FirstOrDefault(c => c.CODCUENTATIPO == x.CODCUENTATIPO)?.CUENTATIPO,
                NumeroCuenta = x.NUMEROCUENTA,
                PorcentajePago = x.PORCENTAJEPAGO,
                RpteNombreCompleto = x.RPTENOMBRECOMPLETO,
                RpteNumDocumento = x.RPTENUMDOCUMENTO,
                RpteBanco = bancos.FirstOrDefault(b => b.CODBANCO == x.RPTECODBANCO)?.BANCO,
                RpteCuentaTipo = cuentaTipos.FirstOrDefault(c => c.CODCUENTATIPO == x.RPTECODCUENTATIPO)?.CUENTATIPO,
                RpteNumeroCuenta = x.RPTENUMEROCUENTA,
                NoTieneDerecho = x.NOTIENEDERECHO,
                TieneInconsistencia = !string.IsNullOrWhiteSpace(x.ULTIMAINCONSISTENCIA),
                Inconsistencia = x.ULTIMAINCONSISTENCIA,
                Estado = x.CODESTADOPAGO,
                Suspendido = x.SUSPENDIDO,
                MensajePago = x.MENSAJEPAGO,
                CodEstadoPago = x.CODESTADOPAGO
            }).ToList();
        }

        /// <summary>
        /// Datos de la solicitud para la liquidación del auxilio
        /// </summary>
        public SolicitudAuxilioLiquidacion_M CargarDatosLiquidacion(decimal codPrestacion)
        {
            // Unlike CargarSolicitudAuxilio, the info row is optional here field by field: a
            // missing row leaves names and birth data null and sets CodTipoDocumento to 0.
            var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (prestacion == null || auxilio == null)
                throw new ApplicationException("Prestación no encontrada");
            var info = SeleccionarPrestacionInfo(codPrestacion);
            var general = CargarInformacionGeneral(codPrestacion);

            // The current step key comes from ObtenerActualCodProcesoPrestacion, not from the last
            // element of the step list as in CargarSolicitudAuxilio.
            return new SolicitudAuxilioLiquidacion_M
            {
                CodPrestacion = codPrestacion,
                CodProcesoPrestacion = ObtenerActualCodProcesoPrestacion(codPrestacion),
                CodEmpleado = prestacion.CODEMPLEADO,
                CodTipoPrestacion = auxilio.CODTIPOPRESTACION,
                TipoPrestacion = general?.TipoPrestacion,
                CodSubTipoPrestacion = auxilio.CODSUBTIPOPRESTACION,
                SubTipoPrestacion = general?.SubTipoPrestacion,
                CodTipoTramite = auxilio.CODTIPOTRAMITE,
                TipoTramite = general?.TipoTramite,
                CodProcesoPaso = auxilio.CODPROCESOPASO,
                CodEstadoPrestacion = auxilio.CODESTADOPRESTACION,
                FechaOcurrenciaEvento = auxilio.FECHAOCURRENCIAEVENTO,
                FechaNacimiento = info?.FECHANACIMIENTO,
                Edad = info?.EDAD,
                Fechadictamen = auxilio.FECHADICTAMEN,
                FechaEstado = auxilio.FECHAESTADO,
                NumRadicado = auxilio.NUMRADICADO,
                FechaRadicado = auxilio.FECHARADICADO,
                Nombre1 = info?.NOMBRE1,
                Nombre2 = info?.NOMBRE2,
                Apellido1 = info?.APELLIDO1,
                Apellido2 = info?.APELLIDO2,
                CodTipoDocumento = info?.CODTIPODOCUMENTO ?? 0,
                NumDocumento = info?.NUMDOCUMENTO,
                HistoriaSalarial = auxilio.HISTORIASALARIAL,
                ValorGastos = auxilio.VALORGASTOS,
                CodCausaFallecimiento = auxilio.CODCAUSAFALLECIMIENTO,
                DisminucionCapLab = auxilio.DISMININUCIONCAPLAB
            };
        }

        /// <summary>
        /// Documentos configurados para el subtipo y trámite del auxilio, con el archivo cargado (Existe 1) o no (Existe 0)
        /// y, para la fase dada, sus criterios con lo registrado. humanoAppId no filtra: ninguna tabla conocida lo guarda.
        /// </summary>
        public List<AuxilioDocumento> CargarDocumentos(decimal codPrestacion, decimal fase, decimal humanoAppId)
        {
            // An unknown prestación gives an empty list rather than an exception, because the
            // document set depends on the auxilio's subtype and procedure.
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
                return new List<AuxilioDocumento>();

            // The configured documents for the subtype and procedure are left-joined with the
            // files uploaded for this prestación. A document with no upload still appears with pd
            // null, and a type uploaded more than once appears once per upload.
            var lista = (from tt in _contexto.TdocumentoXTauxilio_MPE
                         join td in _contexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _contexto.PrestacionDocAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODSUBTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION && tt.CODTIPOTRAMITE == auxilio.CODTIPOTRAMITE
                         select new { tt, td, pd }).ToList();

            // This projection runs in memory after ToList, so the criteria query inside it goes to
            // the database separately for each listed document.
            return lista.Select(x => new AuxilioDocumento
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                CodTDocumentoTAuxilio = x.tt.CODTDOCUMENTOXTAUXILIO,
                EsObligatorio = x.tt.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocAuxilio_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCUMENTOXTAUXILIO == x.tt.CODTDOCUMENTOXTAUXILIO && c.FASE == fase
                             select new AuxilioDocumentoCriterio
                             {
                                 // Only criteria of the requested phase are listed. Cumple is the
                                 // first recorded evaluation for this prestación, document type,
                                 // criterion and phase, or the default of CUMPLE's type when none
                                 // is recorded.
                                 CodPrestacion = codPrestacion,
                                 CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _contexto.PresDocAuxCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault(),
                                 Fase = c.FASE
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Criterios (de todas las fases) del tipo de documento según el subtipo y trámite del auxilio
        /// </summary>
        public List<CriterioDocAuxilio_MPE> SeleccionarTdocTauxCriterios(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The auxilio is matched to its configured documents on subtype and procedure
            // together. The anonymous-type members carry the same names on both sides, which the
            // composite join needs. No phase filter is applied, so criteria of every phase come
            // back.
            return (from au in _contexto.Auxilio_MPE
                    join tt in _contexto.TdocumentoXTauxilio_MPE on new { au.CODSUBTIPOPRESTACION, au.CODTIPOTRAMITE } equals new { tt.CODSUBTIPOPRESTACION, tt.CODTIPOTRAMITE }
                    join c in _contexto.CriterioDocAuxilio_MPE on tt.CODTDOCUMENTOXTAUXILIO equals c.CODTDOCUMENTOXTAUXILIO
                    where au.CODPRESTACION == codPrestacion && tt.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        /// <summary>
        /// Evaluaciones registradas de los criterios del documento en esa fase
        /// </summary>
        public List<PresDocAuxCriterio_MPE> SeleccionarTdocTauxCriteriosFase(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            // Only evaluations already stored are returned; a criterion never evaluated in this
            // phase has no row here.
            return _contexto.PresDocAuxCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.FASE == fase).ToList();
        }

        /// <summary>
        /// Auxilios cuyo estado de tiempo (del estado actual) es el dado y cuya fecha ya llegó, con su entidad
        /// </summary>
        public List<ValidarSolicitudAuxilio_M> SeleccionarAuxiliosXEstado(decimal estadoTiempo)
        {
            // The cutoff is today at midnight, so a FECHATIEMPOXESTADO at 00:00 today qualifies
            // but one at 10:00 today does not.
            var hoy = DateTime.Today;
            // The time view is joined on both the prestación and its current state, so time rows
            // of earlier states are ignored. Grouping happens in memory after ToList and keeps one
            // auxilio per prestación even when several time rows match.
            return (from au in _contexto.Auxilio_MPE
                    join pe in _contexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                    join ti in _contexto.PrestacionTiempoAuxilio_MVPE on new { au.CODPRESTACION, au.CODESTADOPRESTACION } equals new { ti.CODPRESTACION, ti.CODESTADOPRESTACION }
                    where ti.CODESTADOTIEMPO == estadoTiempo && ti.FECHATIEMPOXESTADO != null && ti.FECHATIEMPOXESTADO <= hoy
                    select new { au, pe.CODENTIDAD }).ToList()
                    .GroupBy(x => x.au.CODPRESTACION)
                    .Select(x => new ValidarSolicitudAuxilio_M
                    {
                        Auxilio = x.First().au,
                        CodEntidad = x.First().CODENTIDAD
                    }).ToList();
        }

        /// <summary>
        /// Tiempos (en términos, por vencer, vencida ...) del auxilio en ese estado
        /// </summary>
        public List<PrestacionTiempoAuxilio_MVPE> ListaPrestacionTiempoAuxilio(decimal codPrestacion, decimal codSubTipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion)
        {
            // The subtype parameter is compared with the view's CODTIPOPRESTACION column, so
            // callers pass the auxilio's subtype code there.
            return _contexto.PrestacionTiempoAuxilio_MVPE.Where(x => x.CODPRESTACION == codPrestacion
                && x.CODTIPOPRESTACION == codSubTipoPrestacion
                && x.CODTIPOTRAMITE == codTipoTramite
                && x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
        }

        /// <summary>
        /// Datos para el pago del auxilio: prestación, auxilio, información, beneficiarios y, si se pide, los bancos
        /// </summary>
        public PagoAuxilioItem SeleccionarPagoAuxilio(decimal codPrestacion, bool cargarBancoLista)
        {
            // Every part is loaded independently with no existence check, so for an unknown
            // prestación the single rows come back null. The bank list is never null: it is
            // ordered by name when requested and empty otherwise.
            return new PagoAuxilioItem
            {
                Prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion),
                Auxilio = SeleccionarAuxilio(codPrestacion),
                PrestacionInfo = SeleccionarPrestacionInfo(codPrestacion),
                AuxilioBeneficiario = SeleccionarAuxilioBeneficiarioLista(codPrestacion),
                BancoLista = cargarBancoLista ? _contexto.Banco_MPE.OrderBy(x => x.BANCO).ToList() : new List<Banco_MPE>()
            };
        }

        /// <summary>
        /// Guarda los datos de contacto y de pago corregidos del solicitante en sustanciación por rechazo de pago
        /// </summary>
        public void ActualizarPrestacionSutanciacionRechazoPago(SolicitudAuxilio_M modelo)
        {
            // modelo.Prestacion must be set, because its key is read before any check.
            var info = SeleccionarPrestacionInfo(modelo.Prestacion.CodPrestacion);
            // A missing info row or a missing PrestacionInfo in the model ends the call without
            // saving anything and without error.
            if (info == null || modelo.PrestacionInfo == null)
                return;
            info.DIRECCION = modelo.PrestacionInfo.Direccion;
            info.CODCIUDADRESIDENCIA = modelo.PrestacionInfo.CodCiudadResidencia;
            info.EMAIL = modelo.PrestacionInfo.Email;
            info.TELEFONO = modelo.PrestacionInfo.Telefono;
            info.CODBANCO = modelo.PrestacionInfo.CodBanco;
            info.CODCUENTATIPO = modelo.PrestacionInfo.CodCuentaTipo;
            info.NUMEROCUENTA = modelo.PrestacionInfo.NumeroCuenta;
            // Only address, city, email, phone, bank, account type and account number are
            // overwritten; names and document data keep their stored values.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Auxilios con sus tipos, estado y paso según los filtros que traen valor
        /// </summary>
        public List<ProcesoAuxilioFiltroItem> CargarFiltro(AuxilioFiltroViewModel filtro)
        {
            // The query is only composed here and not yet run; every catalog join is a left join,
            // so an auxilio whose employee or catalog row is missing still appears, with null
            // names.
            var consulta = from au in _contexto.Auxilio_MPE
                           join pe in _contexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                           join em in _contexto.Empleado_MPP on pe.CODEMPLEADO equals em.CODEMPLEADO into empleados
                           from em in empleados.DefaultIfEmpty()
                           join tp in _contexto.TipoPrestacionAuxilio_MPE on au.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                           from tp in tipos.DefaultIfEmpty()
                           join st in _contexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals st.CODTIPOPRESTACION into subtipos
                           from st in subtipos.DefaultIfEmpty()
                           join tt in _contexto.TipoTramiteAuxilio_MPE on au.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                           from tt in tramites.DefaultIfEmpty()
                           join es in _contexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                           from es in estados.DefaultIfEmpty()
                           join pp in _contexto.ProcesoPasoAuxilio_MPE on au.CODPROCESOPASO equals pp.CODPROCESOPASO into pasos
                           from pp in pasos.DefaultIfEmpty()
                           join ts in _contexto.TipoPersonaAuxilio_MPE on au.CODTIPOSOLICITANTE equals ts.CODTIPOPERSONA into solicitantes
                           from ts in solicitantes.DefaultIfEmpty()
                           select new { au, pe, em, tp, st, tt, es, pp, ts };

            // Each filter narrows the query only when it has a value, and the filters combine with
            // AND; with no value set, every auxilio is returned.
            if (filtro.CodSolicitante.HasValue)
                consulta = consulta.Where(x => x.au.CODSOLICITANTE == filtro.CodSolicitante.Value);
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.pe.CODEMPLEADO == filtro.CodEmpleado.Value);
            if (filtro.CodTipoSolicitante.HasValue)
                consulta = consulta.Where(x => x.au.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante.Value);
            if (filtro.CodTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.au.CODTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodSubTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.au.CODSUBTIPOPRESTACION == filtro.CodSubTipoPrestacion.Value);
            if (filtro.CodTipoTramite.HasValue)
                consulta = consulta.Where(x => x.au.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                consulta = consulta.Where(x => x.au.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);

            // The whole composed query is sent to the database once, at ToList, with no ordering
            // applied.
            return consulta.Select(x => new ProcesoAuxilioFiltroItem
            {
                CodPrestacion = x.au.CODPRESTACION,
                CodEmpleado = x.pe.CODEMPLEADO,
                Apellido1 = x.em.APELLIDO1,
                Apellido2 = x.em.APELLIDO2,
                Nombre1 = x.em.NOMBRE1,
                Nombre2 = x.em.NOMBRE2,
                CodTipoSolicitante = x.au.CODTIPOSOLICITANTE,
                TipoSolicitante = x.ts.TIPOPERSONA,
                CodSolicitante = x.au.CODSOLICITANTE,
                Solicitante = x.au.SOLICITANTE,
                CodTipoPrestacion = x.au.CODTIPOPRESTACION,
                TipoPrestacion = x.tp.TIPOPRESTACION,
                CodSubTipoPrestacion = x.au.CODSUBTIPOPRESTACION,
                SubTipoPrestacion = x.st.TIPOPRESTACION,
                CodTipoTramite = x.au.CODTIPOTRAMITE,
                TipoTramite = x.tt.TIPOTRAMITE,
                CodProcesoPaso = x.au.CODPROCESOPASO,
                ProcesoPaso = x.pp.PROCESOPASO,
                CodEstadoPrestacion = x.au.CODESTADOPRESTACION,
                EstadoPrestacion = x.es.ESTADOPRESTACION,
                FechaEstado = x.au.FECHAESTADO,
                RadicadoPor = x.pe.RADICADOPOROFICIO,
                RadicadoPorNit = x.pe.RADICADOPOROFICIONIT
            }).ToList();
        }

        /// <summary>
        /// Auxilios para el reparto, con el sustanciador y el validador de documentos y si cada uno está inactivo.
        /// ListaEstadoReparto limita los estados cuando trae alguno distinto de 0.
        /// </summary>
        public List<PEFiltroRepartoItem> CargarFiltroReparto(PEFiltroReparto filtro)
        {
            // The two assignment kinds are read once into plain decimals, and the subqueries below
            // compare against these locals.
            decimal codValDoc = (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id;
            decimal codSustanciacion = (decimal)AuxilioAsignacionEnum.Sustanciacion.Id;

            // Each auxilio is left-joined to its validation assignment (a1) and its sustanciación
            // assignment (a2), and each of those to its user (u1, u2). Missing assignments leave
            // the user and the inactive flag null, and several assignments of one kind repeat the
            // auxilio.
            var consulta = from au in _contexto.Auxilio_MPE
                           join pe in _contexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                           join em in _contexto.Empleado_MPP on pe.CODEMPLEADO equals em.CODEMPLEADO into empleados
                           from em in empleados.DefaultIfEmpty()
                           join st in _contexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals st.CODTIPOPRESTACION into subtipos
                           from st in subtipos.DefaultIfEmpty()
                           join tt in _contexto.TipoTramiteAuxilio_MPE on au.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                           from tt in tramites.DefaultIfEmpty()
                           join es in _contexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                           from es in estados.DefaultIfEmpty()
                           join a1 in _contexto.AuxilioAsignacionDet_MPE.Where(x => x.CODAUXILIOASIGNACION == codValDoc) on au.CODPRESTACION equals a1.CODPRESTACION into valDocs
                           from a1 in valDocs.DefaultIfEmpty()
                           join a2 in _contexto.AuxilioAsignacionDet_MPE.Where(x => x.CODAUXILIOASIGNACION == codSustanciacion) on au.CODPRESTACION equals a2.CODPRESTACION into sustanciaciones
                           from a2 in sustanciaciones.DefaultIfEmpty()
                           join u1 in _contexto.Usuario_MH on a1.USUARIO equals u1.USUARIO into usuarios1
                           from u1 in usuarios1.DefaultIfEmpty()
                           join u2 in _contexto.Usuario_MH on a2.USUARIO equals u2.USUARIO into usuarios2
                           from u2 in usuarios2.DefaultIfEmpty()
                           select new { au, pe, em, st, tt, es, a1, a2, u1, u2 };

            // As in CargarFiltro, each filter is added only when set, and all set filters must
            // hold together.
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.pe.CODEMPLEADO == filtro.CodEmpleado.Value);
            // A user filter keeps auxilios where that user is either the sustanciador or the
            // document validator.
            if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado))
                consulta = consulta.Where(x => x.a2.USUARIO == filtro.UsuarioAsignado || x.a1.USUARIO == filtro.UsuarioAsignado);
            // The type filter here is compared with the subtype column, and the result's
            // CodTipoPrestacion and TipoPrestacion also carry the subtype.
            if (filtro.CodTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.au.CODSUBTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodTipoTramite.HasValue)
                consulta = consulta.Where(x => x.au.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                consulta = consulta.Where(x => x.au.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            if (filtro.CodTipoSolicitante.HasValue)
                consulta = consulta.Where(x => x.au.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante.Value);
            // The state list filters only when it holds some non-zero code. For example, [0] adds
            // no filter, while [0, 3] keeps states 0 and 3, since the whole list, zeros included,
            // goes into Contains.
            if (filtro.ListaEstadoReparto != null && filtro.ListaEstadoReparto.Any(x => x != 0))
            {
                // The list is copied into a local so the query captures the list itself rather
                // than the filter object.
                var estados = filtro.ListaEstadoReparto;
                consulta = consulta.Where(x => estados.Contains(x.au.CODESTADOPRESTACION));
            }

            // Results are ordered by FECHAESTADO ascending, so the auxilios whose state changed
            // longest ago come first.
            return consulta.OrderBy(x => x.au.FECHAESTADO).Select(x => new PEFiltroRepartoItem
            {
                CodPrestacion = x.au.CODPRESTACION,
                UsuarioAsignado = x.a2.USUARIO,
                UsuarioValDoc = x.a1.USUARIO,
                CodEmpleado = x.pe.CODEMPLEADO,
                Nombre = x.em.NOMBRE1,
                Nombre2 = x.em.NOMBRE2,
                Apellido = x.em.APELLIDO1,
                Apellido2 = x.em.APELLIDO2,
                CodTipoSolicitante = x.au.CODTIPOSOLICITANTE,
                CodSolicitante = x.au.CODSOLICITANTE,
                Solicitante = x.au.SOLICITANTE,
                CodTipoPrestacion = x.au.CODSUBTIPOPRESTACION,
                TipoPrestacion = x.st.TIPOPRESTACION,
                CodTipoTramite = x.au.CODTIPOTRAMITE,
                TipoTramite = x.tt.TIPOTRAMITE,
                CodEstadoPrestacion = x.au.CODESTADOPRESTACION,
                EstadoPrestacion = x.es.ESTADOPRESTACION,
                FechaEstado = x.au.FECHAESTADO,
                UsuarioAsignadoInactivo = x.u2.INACTIVO,
                UsuarioValDocInactivo = x.u1.INACTIVO
            }).ToList();
        }
    
    }
}

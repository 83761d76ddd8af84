/*
 * Reads auxilio requests from the PE context for the TO process: existence and history checks by
 * employee, the request header, the full request model, the required documents with their
 * criteria, and a filtered list for one entity. CargarSolicitudAuxilio builds on
 * CargarInformacionGeneral and CargarBeneficiarios, and every method reads through the shared
 * _peContexto field. The document type and account type catalogs for beneficiaries come from a
 * second context, opened per call with the caller's connection string and disposed before the
 * results are built. Most catalog names are reached with left joins, so a missing catalog row
 * leaves a null name instead of dropping the auxilio; TupleAuxilioEstadoLista is the exception,
 * with inner joins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Consultas del auxilio que llama el proceso TO AuxiliosPrc, con la lógica de sus homónimas de EvbeLio.PE.BD.AuxiliosBD
    /// (AuxiliosBD_Proceso, AuxiliosBD_Solicitud) sobre el contexto PE; los catálogos de personas (tipo de documento, tipo de
    /// cuenta) se leen de la base de la entidad cuando el llamador da su cadena de conexión.
    /// </summary>
    public partial class AuxiliosBD_TO
    {
        /// <summary>
        /// True as soon as one auxilio of the employee matches the type, the subtype and any of the
        /// given states. The join through Prestacion_MPE is what ties the auxilio to the employee.
        /// An empty estados list matches nothing, so the answer is then false.
        /// </summary>
        public bool ExisteSolicitudAuxilio(decimal codEmpleado, decimal codTipoPrestacion, decimal codSubTipoPrestacion, List<decimal> estados)
        {
            // Any is part of the query, so the existence test runs in the database and no rows are
            // loaded.
            return (from pe in _peContexto.Prestacion_MPE
                    join au in _peContexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && au.CODTIPOPRESTACION == codTipoPrestacion
                    && au.CODSUBTIPOPRESTACION == codSubTipoPrestacion && estados.Contains(au.CODESTADOPRESTACION)
                    select au).Any();
        }

        /// <summary>
        /// Solicitudes de auxilio del empleado con su estado y su subtipo
        /// </summary>
        public List<Tuple<Prestacion_MPE, Auxilio_MPE, EstadoPrestacionAuxilio_MPE, TipoPrestacionAuxilio_MPE>> TupleAuxilioEstadoLista(decimal codEmpleado)
        {
            // These are inner joins, so an auxilio whose state or subtype code has no catalog row
            // is left out. The subtype is looked up in the same TipoPrestacionAuxilio_MPE table as
            // the types, matched on its CODTIPOPRESTACION key.
            var lista = (from pe in _peContexto.Prestacion_MPE
                         join au in _peContexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                         join es in _peContexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION
                         join tp in _peContexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado
                         select new { pe, au, es, tp }).ToList();
            // The rows are first loaded as an anonymous type and only then turned into tuples.
            // Tuple.Create therefore runs in memory over loaded rows and not inside the database
            // query.
            return lista.Select(x => Tuple.Create(x.pe, x.au, x.es, x.tp)).ToList();
        }

        /// <summary>
        /// Solicitudes anteriores del empleado del mismo tipo, subtipo y trámite en esos estados
        /// </summary>
        public List<Auxilio_MPE> AuxiliosAnterioresRechazados(decimal codEmpleado, decimal codTipoPrestacion, decimal codSubTipoPrestacion, decimal codTipoTramite, List<decimal> estados)
        {
            // Which states count is decided entirely by the caller's estados list. Because
            // codTipoTramite must also match, a request of the same subtype under another trámite
            // is not returned. Unlike ExisteSolicitudAuxilio, this loads the matching Auxilio_MPE
            // rows instead of only testing for one.
            return (from pe in _peContexto.Prestacion_MPE
                    join au in _peContexto.Auxilio_MPE on pe.CODPRESTACION equals au.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && au.CODTIPOPRESTACION == codTipoPrestacion
                    && au.CODSUBTIPOPRESTACION == codSubTipoPrestacion && au.CODTIPOTRAMITE == codTipoTramite
                    && estados.Contains(au.CODESTADOPRESTACION)
                    select au).ToList();
        }

        /// <summary>
        /// Encabezado del auxilio (tipo, subtipo, trámite, estado, radicado)
        /// </summary>
        public InformacionGeneralAuxilio_TO CargarInformacionGeneral(decimal codPrestacion)
        {
            // The inner join to Prestacion_MPE means an auxilio without its prestación row gives
            // null, and FirstOrDefault also gives null for an unknown codPrestacion. The four
            // catalogs are left joins (join into plus DefaultIfEmpty). A missing type, subtype,
            // trámite or state row keeps the auxilio and leaves only that name null.
            return (from au in _peContexto.Auxilio_MPE
                    join pe in _peContexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                    join tp in _peContexto.TipoPrestacionAuxilio_MPE on au.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                    from tp in tipos.DefaultIfEmpty()
                    join st in _peContexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals st.CODTIPOPRESTACION into subtipos
                    from st in subtipos.DefaultIfEmpty()
                    join tt in _peContexto.TipoTramiteAuxilio_MPE on au.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                    from tt in tramites.DefaultIfEmpty()
                    join es in _peContexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                    from es in estados.DefaultIfEmpty()
                    where au.CODPRESTACION == codPrestacion
                    select new InformacionGeneralAuxilio_TO
                    {
                        // Codes come from the auxilio itself, so they are filled even when the
                        // matching catalog name is null.
                        CodTipoPrestacion = au.CODTIPOPRESTACION,
                        TipoPrestacion = tp.TIPOPRESTACION,
                        CodSubTipoPrestacion = au.CODSUBTIPOPRESTACION,
                        SubTipoPrestacion = st.TIPOPRESTACION,
                        CodTipoTramite = au.CODTIPOTRAMITE,
                        TipoTramite = tt.TIPOTRAMITE,
                        CodEstadoPrestacion = au.CODESTADOPRESTACION,
                        EstadoPrestacion = es.ESTADOPRESTACION,
                        NumRadicado = au.NUMRADICADO,
                        RadicadoPorOficio = pe.RADICADOPOROFICIO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Solicitud completa del auxilio: prestación, auxilio, información, apoderado, solicitante externo y beneficiarios
        /// </summary>
        public SolicitudAuxilio_M_TO CargarSolicitudAuxilio(decimal codPrestacion, string cadenaConexion)
        {
            var prestacion = _peContexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // This is the same SeleccionarAuxilio lookup that CargarDocumentos uses to find the
            // subtype and trámite.
            var auxilio = SeleccionarAuxilio(codPrestacion);
            // Both the prestación and its auxilio must exist, or an ApplicationException stops the
            // load before any part of the model is built. The info, header and process reads
            // happen only after this check.
            if (prestacion == null || auxilio == null)
                throw new ApplicationException("Prestación no encontrada");
            // info can be null; PrestacionInfo is then left unset on the model.
            var info = SeleccionarPrestacionInfo(codPrestacion);
            // general may still be null if the header query finds no row, so the names below are
            // read with ?. while the codes are taken from auxilio.
            var general = CargarInformacionGeneral(codPrestacion);
            // Only the last process returned by SeleccionarProcesosPrestacion is kept, in the
            // order that method gives. With none, CodProcesoPrestacion and CodEstadoPaso fall back
            // to 0.
            var proceso = SeleccionarProcesosPrestacion(codPrestacion).LastOrDefault();

            // Beneficiaries are loaded inside this initializer, so building the model opens the
            // entity database through cadenaConexion once, via CargarBeneficiarios.
            // TxtDisminucionCapLab is the text form of the same value and stays null when
            // DISMININUCIONCAPLAB has none.
            var modelo = new SolicitudAuxilio_M_TO
            {
                Prestacion = new Prestacion_M_TO
                {
                    CodPrestacion = prestacion.CODPRESTACION,
                    CodProcesoPrestacion = proceso?.CODPROCESOPRESTACION ?? 0,
                    CodEmpleado = prestacion.CODEMPLEADO
                },
                Auxilio = new Auxilio_M_TO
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
                Beneficiarios = CargarBeneficiarios(codPrestacion, cadenaConexion)
            };

            if (info != null)
            {
                // EmailConfirmar and NumeroCuentaConfirmar are filled with the stored values, so a
                // request that is read back has confirmation fields equal to the originals.
                modelo.PrestacionInfo = new PrestacionInfo_M_TO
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

            // At most one proxy is read per prestación. If several rows exist, FirstOrDefault
            // picks one with no ordering given.
            var apoderado = _peContexto.AuxilioApoderado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (apoderado != null)
            {
                // EmailConfirmar mirrors EMAIL for the same reason as in PrestacionInfo.
                modelo.Apoderado = new AuxilioApoderado_M_TO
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

            // The external requester is optional like the proxy. Only the first row found is used,
            // and SolicitanteExterno stays unset when there is none.
            var solicitante = _peContexto.AuxilioSolicitanteExterno_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (solicitante != null)
            {
                modelo.SolicitanteExterno = new AuxilioSolicitanteExterno_M_TO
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

            // The model has its optional parts set only where their rows were found.
            return modelo;
        }

        /// <summary>
        /// Beneficiarios del auxilio con los nombres de tipo de documento, parentesco, banco y tipo de cuenta; tipo de documento
        /// y tipo de cuenta de la base de la entidad (cadenaConexion).
        /// </summary>
        public List<AuxilioBeneficiario_L_TO> CargarBeneficiarios(decimal codPrestacion, string cadenaConexion)
        {
            // Beneficiary rows come from SeleccionarAuxilioBeneficiarioLista. The parentesco and
            // bank catalogs are read whole from the PE context and matched in memory below.
            var beneficiarios = SeleccionarAuxilioBeneficiarioLista(codPrestacion);
            var parentescos = _peContexto.Parentesco_MPP.ToList();
            var bancos = _peContexto.Banco_MPE.ToList();
            List<TipoDocumento_MPP> tiposDocumento;
            List<CuentaTipo_MPP> cuentaTipos;
            // The document type and account type catalogs live in the entity database. ToList
            // copies them inside the using block because the context is disposed before the
            // projection runs.
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                tiposDocumento = _peParticularContexto.TipoDocumento_MPP.ToList();
                cuentaTipos = _peParticularContexto.CuentaTipo_MPP.ToList();
            }

            // Each beneficiary's codes are resolved by a linear FirstOrDefault over the loaded
            // catalogs, so an unknown code yields a null name instead of an error. The
            // representative (Rpte) bank and account type use the same catalogs.
            // TieneInconsistencia is true only when ULTIMAINCONSISTENCIA has visible text: null,
            // empty or "  " give false. The output is ordered by CODAUXILIOBENEFICIARIO ascending.
            return beneficiarios.OrderBy(x => x.CODAUXILIOBENEFICIARIO).Select(x => new AuxilioBeneficiario_L_TO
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
                Inconsistencia = x.ULTIMAINCONSISTENCIA
            }).ToList();
        }

        /// <summary>
        /// Documentos configurados para el subtipo y trámite del auxilio, con el archivo cargado (Existe 1) o no (Existe 0)
        /// y, para la fase dada, sus criterios con lo registrado. humanoAppId no filtra: ninguna tabla conocida lo guarda.
        /// </summary>
        public List<AuxilioDocumento_TO> CargarDocumentos(decimal codPrestacion, decimal fase, decimal humanoAppId)
        {
            // Without the auxilio there is no subtype or trámite to look up configured documents,
            // so an empty list is returned instead of null.
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
                return new List<AuxilioDocumento_TO>();

            // Configured documents for the auxilio's subtype and trámite are inner joined to their
            // document type, then left joined to the files loaded for this prestación. If two
            // loaded files share a document type, that configured document appears once per file.
            var lista = (from tt in _peContexto.TdocumentoXTauxilio_MPE
                         join td in _peContexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _peContexto.PrestacionDocAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODSUBTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION && tt.CODTIPOTRAMITE == auxilio.CODTIPOTRAMITE
                         select new { tt, td, pd }).ToList();

            // This Select runs over the loaded list, so the Criterios query below is sent to the
            // database once for each document. Existe is 1 when a file row was joined and 0
            // otherwise; NombreOriginal, Ruta and EsValido are then null.
            return lista.Select(x => new AuxilioDocumento_TO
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
                Criterios = (from c in _peContexto.CriterioDocAuxilio_MPE
                             join cd in _peContexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCUMENTOXTAUXILIO == x.tt.CODTDOCUMENTOXTAUXILIO && c.FASE == fase
                             select new AuxilioDocumentoCriterio_TO
                             {
                                 // Cumple is what was recorded for this prestación, document type,
                                 // criterion and fase; with no record it is the default of the
                                 // CUMPLE type. The same fase filters both the configured criteria
                                 // and the recorded answers, so answers from another fase are
                                 // never shown.
                                 CodPrestacion = codPrestacion,
                                 CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _peContexto.PresDocAuxCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault(),
                                 Fase = c.FASE
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Auxilios de la entidad con sus tipos, estado y paso según los filtros que traen valor; el nombre del empleado es el
        /// que guardó la solicitud (PrestacionInfo_MPE).
        /// </summary>
        public List<ProcesoAuxilioFiltroItem_TO> CargarFiltro(AuxilioFiltroViewModel_TO filtro, decimal codEntidad, string cadenaConexion)
        {
            // This builds the query without running it. The optional filters below are added to
            // it, and it runs as one database query at the final ToList. The entity filter always
            // applies. PrestacionInfo_MPE and every catalog are left joined, so a request with
            // missing rows is still listed, with null names.
            var consulta = from au in _peContexto.Auxilio_MPE
                           join pe in _peContexto.Prestacion_MPE on au.CODPRESTACION equals pe.CODPRESTACION
                           join em in _peContexto.PrestacionInfo_MPE on pe.CODPRESTACION equals em.CODPRESTACION into empleados
                           from em in empleados.DefaultIfEmpty()
                           join tp in _peContexto.TipoPrestacionAuxilio_MPE on au.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                           from tp in tipos.DefaultIfEmpty()
                           join st in _peContexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals st.CODTIPOPRESTACION into subtipos
                           from st in subtipos.DefaultIfEmpty()
                           join tt in _peContexto.TipoTramiteAuxilio_MPE on au.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                           from tt in tramites.DefaultIfEmpty()
                           join es in _peContexto.EstadoPrestacionAuxilio_MPE on au.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                           from es in estados.DefaultIfEmpty()
                           join pp in _peContexto.ProcesoPasoAuxilio_MPE on au.CODPROCESOPASO equals pp.CODPROCESOPASO into pasos
                           from pp in pasos.DefaultIfEmpty()
                           join ts in _peContexto.TipoPersonaAuxilio_MPE on au.CODTIPOSOLICITANTE equals ts.CODTIPOPERSONA into solicitantes
                           from ts in solicitantes.DefaultIfEmpty()
                           where pe.CODENTIDAD == codEntidad
                           select new { au, pe, em, tp, st, tt, es, pp, ts };

            // Nullable filters apply only when they carry a value.
            if (filtro.CodSolicitante.HasValue)
                consulta = consulta.Where(x => x.au.CODSOLICITANTE == filtro.CodSolicitante.Value);
            // CodEmpleado is not nullable here, so 0 or any negative value means no employee
            // filter.
            if (filtro.CodEmpleado > 0)
                consulta = consulta.Where(x => x.pe.CODEMPLEADO == filtro.CodEmpleado);
            // Each added Where narrows the same query, so all the filters that carry a value
            // combine with AND.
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

            // Names come from the left joined rows and are null when a row is missing. The codes,
            // FechaEstado and the radicado flags come from the auxilio and the prestación, so they
            // are always filled.
            return consulta.Select(x => new ProcesoAuxilioFiltroItem_TO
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
                RadicadoPorOficio = x.pe.RADICADOPOROFICIO,
                RadicadoPorOficioNit = x.pe.RADICADOPOROFICIONIT
            }).ToList();
        }
    }
}

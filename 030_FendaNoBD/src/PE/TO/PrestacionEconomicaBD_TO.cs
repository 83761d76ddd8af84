/*
 * Reads and writes the records of a prestación económica and the rows attached to it: process
 * steps, its information row, its assignment row, and its labor and salary history. There are
 * three ways in. The shared Entity Framework contexts taken from Motor are used for most reads and
 * updates. Short-lived PEParticularContexto instances are built from the caller's connection
 * string. Raw SQL runs through Dapper on OracleConnection objects. New codes are always the
 * current maximum plus one, except when gap search is configured. The update methods reload the
 * row with Seleccionar, change fields and call SaveChanges on _peContexto, so several steps of
 * TransaccionSiguientePaso act on the same tracked entity.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.BD.HG;
using FendaNo.BD.HG.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using EnumProveedorBD_TO = FendaNo.BD.HG.TO.EnumProveedorBD_TO;
using Sql = FendaNo.BD.HG.TO.Sql;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionEconomicaBD_TO : BaseBD
    {

        /// <summary>
        /// Context read by the "ro previo" queries, inconsistencias, aliases, fallos and the
        /// matrícula check, and by ObtenerConsecutivoHistoriaLaboral when it picks the first
        /// labor-history code.
        /// </summary>
        private readonly BDContextoPrestacionesEconomicas_TO _contexto;
        /// <summary>
        /// Read only by ObtenerConfiguracion.
        /// </summary>
        private readonly PEPrestacionContexto_TO _PEPrestacionContexto;
        private readonly PPContexto_TO _ppContexto;
        /// <summary>
        /// Read only by Insertar, to look up the tercero whose NIT is copied onto a new prestación.
        /// </summary>
        private readonly FMContexto _FMContexto;


        //Conexion Prestacion de ro previo
        private readonly System.Data.IDbConnection _dbConnection;

        /// <summary>
        /// Long-lived context shared by the instance. The Actualizar methods change entities it
        /// tracks and then call its SaveChanges, so edits made through Seleccionar results are only
        /// persisted while this same context is in use.
        /// </summary>
        private readonly Contexto.PEContexto _peContexto;

        /// <summary>
        /// Takes the shared contexts from motor rather than creating them. The only object created
        /// here is an OracleConnection for BuscarUsuarioAsignar; it is not opened here, because
        /// Dapper opens a closed connection for each query and closes it afterwards.
        /// </summary>
        public PrestacionEconomicaBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            _ppContexto = motor.PPContexto_TO;
            _PEPrestacionContexto = motor.PEPrestacionContexto_TO;
            _FMContexto = motor.FMContexto;

            //Conexion Prestacion de ro previo
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);

            _peContexto = motor.PEContexto;
        }

        #region Conexion
        /// <summary>
        /// Returns null when no Conexion_MH row has the given code.
        /// </summary>
        public Conexion_MH SeleccionarConexion(string codConexion) =>
            _peContexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);

        public List<Entidad_MH> SeleccionarEntidadLista() =>
            _peContexto.Entidad_MH.ToList();

        #endregion

        #region Transaction

        /// <summary>
        /// Creates a prestación together with its first process step and its information row, and
        /// returns the new prestación code. The header is saved through _peContexto. The process
        /// step is saved through a PEParticularContexto built from cadenaConexion. The information
        /// row is saved through _peContexto again. Because Insertar fills CODPRESTACIONECONOMICA
        /// before the child rows are saved, both children carry the same code. For example, if
        /// Insertar assigns 1001, both children get 1001 and the method returns 1001.
        /// </summary>
        public decimal CrearPrestacionEconomica(PrestacionEconomica_MPE prestacionEconomica, ProcesoPrestacion_MPE procesoPrestacion, PrestacionInformacion_MPE prestacionInformacion, string cadenaConexion)
        {
            // This context exists only for this call and is disposed at the end, along with its
            // transaction.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Each context has its own connection, so each gets its own transaction. Work
                // saved through each context stays uncommitted until its Commit call below.
                using (var transaction = contexto.Database.BeginTransaction())
                using (var transactionPe = _peContexto.Database.BeginTransaction())
                {
                    // Must come first. It assigns CODPRESTACIONECONOMICA, which the next two lines
                    // copy into the child rows.
                    Insertar(prestacionEconomica, cadenaConexion, _peContexto);

                    procesoPrestacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                    prestacionInformacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;

                    InsertarProcesoPrestacion(procesoPrestacion, contexto);
                    InsertarPrestacionInformacion(prestacionInformacion, _peContexto);

                    // If an exception is thrown before this point, disposing the transactions rolls
                    // back the work done through contexto and _peContexto.
                    transaction.Commit();
                    // The commits run one after the other: the process-step transaction first,
                    // then the _peContexto transaction.
                    transactionPe.Commit();

                    // This is the value ObtenerConsecutivo assigned inside Insertar.
                    return prestacionEconomica.CODPRESTACIONECONOMICA;
                }
            }
        }

        #region Prestacion Economica

        /// <summary>
        /// Fills the generated fields of a new prestación and saves it straight away through the
        /// given context. CrearPrestacionEconomica passes _peContexto here. The same context is
        /// handed to ObtenerConsecutivo, so the new code is computed from the table the row is
        /// added to.
        /// </summary>
        public void Insertar(PrestacionEconomica_MPE prestacionEconomica, string cadenaConexion, Contexto.PEContexto contexto = null)
        {
            // When no tercero with code 999 exists, RADICADOPOROFICIONIT keeps whatever the caller
            // put in it.
            var terceroGalbedex = _FMContexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == 999);
            if (terceroGalbedex != null)
                prestacionEconomica.RADICADOPOROFICIONIT = terceroGalbedex.NIT.ToString();

            // Any code already on the object is overwritten. FECHASTATUS is set to the local
            // server time.
            prestacionEconomica.CODPRESTACIONECONOMICA = ObtenerConsecutivo(cadenaConexion, contexto);
            prestacionEconomica.FECHASTATUS = DateTime.Now;
            contexto.PrestacionEconomica_MPE.Add(prestacionEconomica);
            // Saving here makes the row visible inside the caller's transaction, so later steps in
            // CrearPrestacionEconomica can use its code.
            contexto.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Picks the next prestación code, in one of two modes. In normal mode it takes the table
        /// maximum, raises it to at least the IniPresEco floor, and adds one. In gap mode it asks
        /// PrestacionBD_TO for a free code among the existing ones. All three settings are read per
        /// call through cadenaConexion.
        /// </summary>
        private decimal ObtenerConsecutivo(string cadenaConexion, Contexto.PEContexto contexto = null)
        {
            decimal consecutivo = 0;

            // Gap search is on only when the stored value is exactly "S". A missing setting
            // defaults to "N", which means normal mode.
            bool activarBuscarEspacio = Motor.LeerConfiguracion2Ent_TO("BuscarEspacionPres", "N", cadenaConexion) == "S";
            // Both numeric settings go through Convert.ToDecimal, so a non-numeric stored value
            // raises a FormatException here.
            decimal codIniEspacio = Convert.ToDecimal(Motor.LeerConfiguracion2Ent_TO("IniBusqEspaciosPresEco", "0", cadenaConexion));

            // Floor for generated codes, 1000 when the setting is missing.
            decimal iniPresEco = Convert.ToDecimal(Motor.LeerConfiguracion_TO(ConfiguracionApp_TO.Clave.IniPresEco, "1000", cadenaConexion));

            if (!activarBuscarEspacio)
            {
                // Max over an empty table would fail, so the Any check guards it. An empty table
                // leaves consecutivo at 0.
                if (contexto.PrestacionEconomica_MPE.Any())
                    consecutivo = contexto.PrestacionEconomica_MPE.Max(x => x.CODPRESTACIONECONOMICA);

                // Worked example with the default floor of 1000. A maximum of 850 gives 1000 + 1 =
                // 1001. A maximum of 1500 gives 1501. An empty table gives 0, which is raised to
                // 1000, so the result is 1001.
                consecutivo = consecutivo >= iniPresEco ? consecutivo : iniPresEco;

                return consecutivo + 1m;
            }
            else
            {
                // In gap mode an empty table returns 1, without applying iniPresEco or
                // codIniEspacio.
                if (!contexto.PrestacionEconomica_MPE.Any())
                    return consecutivo + 1m;

                PrestacionBD_TO bdPrestacion = new(Motor);

                // Loads every existing code into memory as a HashSet, so the time and memory used
                // here grow with the table.
                var listado = contexto.PrestacionEconomica_MPE.Select(x => x.CODPRESTACIONECONOMICA).ToHashSet();

                // The result from PrestacionBD_TO is returned as is, with no +1 and no floor
                // applied here.
                decimal codEspacio = bdPrestacion.BuscarEspaciosCodPrestacion(listado, "PresEconomica", codIniEspacio, iniPresEco, cadenaConexion);

                return codEspacio;
            }
        }

        /// <summary>
        /// Sets the step code, the date and the current Motor.Usuario, then saves at once through
        /// the given context. CrearPrestacionEconomica and TransaccionSiguientePaso both pass a
        /// PEParticularContexto.
        /// </summary>
        public void InsertarProcesoPrestacion(ProcesoPrestacion_MPE proceso, PEParticularContexto contexto = null)
        {
            proceso.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(contexto);
            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = Motor.Usuario;
            contexto.ProcesoPrestacion_MPE.Add(proceso);
            contexto.SaveChanges();
        }

        /// <summary>
        /// The step code is the current maximum in ProcesoPrestacion_MPE plus one. For example, a
        /// maximum of 57 gives 58, and an empty table gives 1. The code is read through the same
        /// context that later saves the row.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoPrestacion(PEParticularContexto contexto = null)
        {
            decimal consecutivo = 0;
            if (contexto.ProcesoPrestacion_MPE.Any())
                consecutivo = contexto.ProcesoPrestacion_MPE.Max(x => x.CODPROCESOPRESTACION);

            return consecutivo + 1m;
        }

        /// <summary>
        /// Adds the row exactly as given. The caller must have set CODPRESTACIONECONOMICA already,
        /// as CrearPrestacionEconomica does.
        /// </summary>
        public void InsertarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion, Contexto.PEContexto contexto = null)
        {
            contexto.PrestacionInformacion_MPE.Add(prestacionInformacion);
            contexto.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Returns the entity tracked by _peContexto, or null if the code does not exist. The
        /// update methods below change this tracked instance and then call SaveChanges.
        /// </summary>
        public PrestacionEconomica_MPE Seleccionar(decimal codPrestacionEconomica) =>
            _peContexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

        public EstadoPrestacion_MPE SeleccionarEstado(decimal codEstadoPrestacion) =>
            _peContexto.EstadoPrestacion_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion);

        public TipoPrestacion_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion) =>
            _peContexto.TipoPrestacion_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);

        /// <summary>
        /// Marks an existing prestación with state 99, the withdrawal reason and note, and the time
        /// of the change. codPrestacionEconomica must identify an existing row.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento, string obsDesistimiento)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            prestacionEconomica.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
            prestacionEconomica.OBSDESISTIMIENTO = obsDesistimiento;
            prestacionEconomica.CODESTADOPRESTACION = 99;
            prestacionEconomica.FECHAESTADO = DateTime.Now;

            // Update marks the whole entity as modified, so every column is written, not only the
            // four fields set above.
            _peContexto.PrestacionEconomica_MPE.Update(prestacionEconomica);
            _peContexto.SaveChanges();
        }


        /// <summary>
        /// Same query as SeleccionarPrestacionInformacion. Returns null when the prestación has no
        /// information row.
        /// </summary>
        public PrestacionInformacion_MPE ObtenerPrestacionInformacion(decimal codPrestacionEconomica) =>
            _peContexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

        /// <summary>
        /// Returns the employee's current rank data, or null when no row qualifies. Only detail
        /// rows of type 1 or 2 count, and only if they have a start date and a scheme listed under
        /// alias IXDEDOR_DESQU. Among those, the row with the latest FECHAINI is used.
        /// </summary>
        public InformacionEscalafon_TO CargarInformacionEscalafon(decimal codEmpleado, string cadenaConexion)
        {
            // Dapper opens this connection for the query and closes it afterwards.
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);

            // For each column the history value from ESCALAFONHISTORIA_TGE is used when that
            // history has a GRADO. Otherwise the value comes from the chosen VINCULACIONDET_TPP
            // row, whose FECHAINI stands in for the fiscal-effects date. The LEFT JOIN keeps
            // employees who have no history rows at all.
            string sql = @"
                        SELECT
                        CASE WHEN ES.GRADO IS NOT NULL THEN ES.GRADO ELSE VD.GRADO END GRADO
                        , CASE WHEN ES.GRADO IS NOT NULL THEN ES.FECHAEFECTOSFISCALES ELSE VD.FECHAINI END FECHAEFECTOSFISCALES
                        , CASE WHEN ES.GRADO IS NOT NULL THEN ES.NUMEROACTOADMINISTRATIVO ELSE VD.NUMEROACTOADMINISTRATIVO END NUMEROACTOADMINISTRATIVO
                        , CASE WHEN ES.GRADO IS NOT NULL THEN ES.FECHAACTOADMINISTRATIVO ELSE VD.FECHAACTOADMINISTRATIVO END FECHAACTOADMINISTRATIVO
                        FROM VINCULACIONDET_TPP VD
                        LEFT JOIN (
                            SELECT
                            ES.CODEMPLEADO
                            , ES.GRADO
                            , ES.FECHAINI FECHAEFECTOSFISCALES
                            , ES.NUMRESOLUCION NUMEROACTOADMINISTRATIVO
                            , ES.FECHARESOLUCION FECHAACTOADMINISTRATIVO
                            FROM ESCALAFONHISTORIA_TGE ES
                            WHERE ES.FECHAINI = (
                                SELECT MAX(ES2.FECHAINI) FROM ESCALAFONHISTORIA_TGE ES2
                                WHERE ES2.CODEMPLEADO = ES.CODEMPLEADO
                            )
                        ) ES ON ES.CODEMPLEADO = VD.CODEMPLEADO
                        WHERE VD.CODEMPLEADO = :codEmpleado
                        AND VD.FECHAINI IS NOT NULL
                        AND VD.TIPOREG IN (1, 2)
                        AND VD.FECHAINI = (
                            SELECT MAX(VD2.FECHAINI) FROM VINCULACIONDET_TPP VD2
                            WHERE VD2.CODEMPLEADO = VD.CODEMPLEADO
                            AND VD2.FECHAINI IS NOT NULL
                            AND VD2.TIPOREG IN (1, 2)
                            AND EXISTS ( SELECT 1 FROM ALIASNUMERODET_TH AN WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' AND AN.CODENTRADA = VD2.CODESQUEMA )
                        )
                        AND EXISTS ( SELECT 1 FROM ALIASNUMERODET_TH AN WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' AND AN.CODENTRADA = VD.CODESQUEMA )
            ";

            // If several history rows share the latest FECHAINI, or several detail rows share the
            // latest qualifying FECHAINI, the query returns more than one row and only the first
            // one returned is used.
            return dbConnection.Query<InformacionEscalafon_TO>(sql, new { codEmpleado }).FirstOrDefault();
        }


        /// <summary>
        /// ToList runs inside the using block, so the list is fully loaded before the context is
        /// disposed. The same pattern is used by the other PEParticularContexto readers below.
        /// </summary>
        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.HistoriaLaboral_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
            }
        }

        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica, string cadenaConexion = "")
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.HistoriaSalarial_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
            }
        }

        public PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica) =>
            _peContexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

        #region Historias
        /// <summary>
        /// Copies only FECHAFIN from the given object onto the tracked row. Other fields on the
        /// argument are ignored.
        /// </summary>
        public void ActualizarFechaFin(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.FECHAFIN = prestacionEconomica.FECHAFIN;

            _peContexto.SaveChanges();
        }
        #endregion


        /// <summary>
        /// Returns all severance payments recorded for the employee, or an empty list.
        /// </summary>
        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado) =>
            _peContexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();

        /// <summary>
        /// Both the document type and the document number must match.
        /// </summary>
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento) =>
            _peContexto.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento &&
            x.NUMERODOCUMENTO == numeroDocumento).ToList();

        /// <summary>
        /// Used by EditarPrestacionAsignacion to choose between inserting and updating. Returns
        /// null when the prestación has no assignment row.
        /// </summary>
        public PrestacionAsignacion_MPE SeleccionarPrestacionAsignacion(decimal codPrestacionEconomica, BDContextoPrestacionesEconomicas_TO contexto = null) =>
            _peContexto.PrestacionAsignacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);


        /// <summary>
        /// Tells whether another prestación comes before this one in the LIQUIDARPRESTACION_VUPE
        /// queue of the current entity, optionally limited to the current user's assignments.
        /// Example: if the ordered queue is A, B, C, then B gets ranks 2 and A gets rank 1, so
        /// asking for B returns true and asking for A returns false. A prestación that is not in
        /// the filtered queue also returns false, because P1 yields no row for it.
        /// </summary>
        public bool ExistePrestacionAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario, string cadenaConexion)
        {
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);

            // Only the user clause is put into the text, depending on validarUsuario. The entity,
            // user and code are bound as parameters. ROWNUM is taken over an inline view that is
            // already sorted, so REGISTRO follows the ORDER BY. Both copies of the view must keep
            // the same filter and order, or the ranks would not line up.
            string sql = $@"
                        SELECT 1 EXISTEANTERIOR FROM (
                            SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                            FROM (SELECT * FROM LIQUIDARPRESTACION_VUPE WHERE CODCONEXION = :entidad {(validarUsuario ? "AND USUARIOASIGNADO = :usuario" : "")} ORDER BY ORDENMIGRACION, ORDENESTADO, ORDENTRAMITE, ORDENRECURSOREPOSICION, FECHASOLICITUD) T
                        ) P1
                        WHERE P1.CODPRESTACIONECONOMICA = :codPrestacionEconomica 
                        AND EXISTS (
                            SELECT 1 FROM (
                                SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                                FROM (SELECT * FROM LIQUIDARPRESTACION_VUPE WHERE CODCONEXION = :entidad {(validarUsuario ? "AND USUARIOASIGNADO = :usuario" : "")} ORDER BY ORDENMIGRACION, ORDENESTADO, ORDENTRAMITE, ORDENRECURSOREPOSICION, FECHASOLICITUD) T
                            ) P2
                            WHERE P2.CODPRESTACIONECONOMICA <> :codPrestacionEconomica
                            AND P2.REGISTRO < P1.REGISTRO
                        )";

            // The user parameter is always supplied, even when the SQL does not use it. Any() is
            // true as soon as the query returns one row.
            return dbConnection.Query<decimal?>(sql, new { entidad = Motor.Certificado.Entidad, usuario = Motor.Certificado.Usuario, codPrestacionEconomica }).Any();
        }

        /// <summary>
        /// Same ranking check as ExistePrestacionAnteriorXOrden. It runs over
        /// FILTROCERTIFICACION_VPE, sorted by state, procedure and request date, and filters by
        /// USUARIOCERTIFICADO when validarUsuario is set.
        /// </summary>
        public bool ExisteCertificacionAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario, string cadenaConexion)
        {
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);

            string sql = $@"
                        SELECT 1 EXISTEANTERIOR FROM (
                            SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                            FROM (SELECT * FROM FILTROCERTIFICACION_VPE FC WHERE FC.CODCONEXION = :entidad {(validarUsuario ? "AND USUARIOCERTIFICADO = :usuario" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                        ) P1
                        WHERE P1.CODPRESTACIONECONOMICA = :codPrestacionEconomica 
                        AND EXISTS (
                            SELECT 1 FROM (
                                SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                                FROM (SELECT * FROM FILTROCERTIFICACION_VPE FC WHERE FC.CODCONEXION = :entidad {(validarUsuario ? "AND USUARIOCERTIFICADO = :usuario" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                            ) P2
                            WHERE P2.CODPRESTACIONECONOMICA <> :codPrestacionEconomica
                            AND P2.REGISTRO < P1.REGISTRO
                        )";

            return dbConnection.Query<decimal?>(sql, new { entidad = Motor.Certificado.Entidad, usuario = Motor.Certificado.Usuario, codPrestacionEconomica }).Any();
        }

        /// <summary>
        /// Same ranking check, run over FILTROVALDOCUMENTOS_VPE and filtered by USUARIODOCUMENTOS
        /// when validarUsuario is set.
        /// </summary>
        public bool ExisteValDocumentosAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario, string cadenaConexion)
        {
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);

            string sql = $@"
                        SELECT 1 EXISTEANTERIOR FROM (
                            SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                            FROM (SELECT * FROM FILTROVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = :entidad {(validarUsuario ? "AND USUARIODOCUMENTOS = :usuario" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                        ) P1
                        WHERE P1.CODPRESTACIONECONOMICA = :codPrestacionEconomica 
                        AND EXISTS (
                            SELECT 1 FROM (
                                SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                                FROM (SELECT * FROM FILTROVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = :entidad {(validarUsuario ? "AND USUARIODOCUMENTOS = :usuario" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                            ) P2
                            WHERE P2.CODPRESTACIONECONOMICA <> :codPrestacionEconomica
                            AND P2.REGISTRO < P1.REGISTRO
                        )";

            return dbConnection.Query<decimal?>(sql, new { entidad = Motor.Certificado.Entidad, usuario = Motor.Certificado.Usuario, codPrestacionEconomica }).Any();
        }

        #region Eliminar Carga de Histórias
        /// <summary>
        /// Returns an empty list when the prestación has no beneficiaries.
        /// </summary>
        public List<BeneficiarioSolicitud_MPE> SeleccionarBeneficiarioLista(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                List<BeneficiarioSolicitud_MPE> beneficiarios = contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
                return beneficiarios;
            }
        }

        /// <summary>
        /// Returns every rule row, with no filter.
        /// </summary>
        public List<BeneficiarioRegla_MPE> SeleccionarBeneficiarioReglaLista(string cadenaConexion)
        {

            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.BeneficiarioRegla_MPE.ToList();
            }
        }

        /// <summary>
        /// Checks an account number's length against the bank's comma-separated list of allowed
        /// lengths. With CANTIDADDIGITOSVALIDA set to "10,11", an 11-character account gives true
        /// and a 9-character account gives false. An unknown bank, or a bank with an empty list,
        /// accepts any length.
        /// </summary>
        public bool ValidarCantidadDigitosBanco(string numCuenta, decimal codBanco, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var banco = contexto.Banco_MH.FirstOrDefault(x => x.CODBANCO == codBanco);
                if (banco != null && !string.IsNullOrWhiteSpace(banco.CANTIDADDIGITOSVALIDA))
                {
                    // Only the whole string is trimmed. Entries are then compared exactly with the
                    // length text, so the list must have no spaces around the commas.
                    var digitosValidosArrayString = banco.CANTIDADDIGITOSVALIDA.Trim().Split(",");
                    return digitosValidosArrayString.Any(x => x == numCuenta.Length.ToString());
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Returns null when the employee code does not exist.
        /// </summary>
        public Empleado_M ObtenerEmpleado(decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.Empleado_M.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            }
        }

        /// <summary>
        /// Deletes every labor-history row of the prestación. When there are none, it returns
        /// without calling SaveChanges.
        /// </summary>
        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var items = contexto.HistoriaLaboral_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
                if (items.Count == 0)
                    return;

                contexto.HistoriaLaboral_MPE.RemoveRange(items);

                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Builds a prestación's labor history from the employee's vinculación data, ordered by
        /// FECHAINI. The rows are not saved here; InsertarHistoriaLaboral assigns their codes and
        /// stores them. The SQL is put together through Sql and CrearParamEF so that the database
        /// provider chosen in the settings decides the conversions and parameter style.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);
            // A fresh enum value is used, so any ProveedorBD other than 1, 2 or 3 leaves proveedor
            // at the enum's default value.
            EnumProveedorBD_TO proveedor = new();

            try
            {
                #region proveedor
                switch (Motor.Settings.ProveedorBD)
                {
                    case 1:
                        proveedor = EnumProveedorBD_TO.SqlClient; break;
                    case 2:
                        proveedor = EnumProveedorBD_TO.Oledb; break;
                    case 3:
                        proveedor = EnumProveedorBD_TO.OracleClient; break;
                }
                #endregion

                // Each CrearParamEF call adds a parameter to this list, and the text it returns is
                // placed in the SQL. Every one of them must be copied into dynamicParameters
                // before the query runs.
                List<IDbDataParameter> parameters = new List<IDbDataParameter>();
                var sql = new Sql(Motor.Certificado);
                // A separate Motor instance is created just to carry this Sql object, because the
                // query text calls Sql through motor.Sql.
                var motor = new Motor();
                motor.Sql = sql;
                // The UNION has three parts. The first gives one row per qualifying detail row.
                // The second gives a 'Retiro' row per vinculación whose retirement is confirmed
                // with 'S', taken from its latest qualifying detail and using the retirement date
                // as both start and end. The third gives a 'Vinculacion' row per vinculación,
                // running from the company entry date to the retirement date and taken from the
                // latest qualifying detail. Codes are returned as 0, and UNION drops rows that are
                // exact duplicates.
                string qry = $@"
                                SELECT
                                {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABORAL
                                , {motor.Sql.ConvNumber(motor.CrearParamEF(parameters, codPrestacionEconomica, proveedor), proveedor)} CODPRESTACIONECONOMICA
                                , {motor.Sql.ConvNumber(motor.CrearParamEF(parameters, codEntidad, proveedor), proveedor)} CODENTIDAD
                                , VD.VINCULACIONNOVEDAD NOVEDAD
                                , VD.ACTOADMINISTRATIVO
                                , VD.NUMEROACTOADMINISTRATIVO
                                , VD.FECHAACTOADMINISTRATIVO
                                , V.POSESIONFECHA
                                , VD.FECHAINI
                                , VD.FECHAFIN
                                , VD.BASICO
                                , VD.BASICOENCARGO
                                , 'N' ESNOVEDADRETIRO
                                , VD.NUMVINCULACION
                                , VD.VINCULACIONDET
                                , {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABCONSOLIDADA
                                , VD.CODEMPLEADO
                                , 'N' ESNOVEDADVINCULACION
                                , VD.CODVINCULACIONNOVEDAD CODNOVEDAD
                                , VD.CODACTOADMINISTRATIVO
                                , V.POSESIONCODACTOADMINISTRATIVO
                                , V.POSESIONNUMERO
                                , NULL DIASAUSENCIAS
                                FROM VINCULACIONDET_VIPP VD
                                INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                                WHERE V.CODEMPLEADO = {motor.CrearParamEF(parameters, codEmpleado, proveedor)}
                                AND V.CODVINCULACIONESTADO IN (1, 2)
                                AND VD.TIPOREG IN (1, 2)
                                AND VD.FECHAINI IS NOT NULL 
                                AND {motor.Sql.Owner(proveedor)}ALIASNUMERO_FRH('IXDEDOR_DESQU', {motor.Sql.ConvChar("VD.CODESQUEMA", proveedor)}) = '1'
                                UNION
                                SELECT 
                                {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABORAL
                                , {motor.Sql.ConvNumber(motor.CrearParamEF(parameters, codPrestacionEconomica, proveedor), proveedor)} CODPRESTACIONECONOMICA
                                , {motor.Sql.ConvNumber(motor.CrearParamEF(parameters, codEntidad, proveedor), proveedor)} CODENTIDAD
                                , 'Retiro' NOVEDAD
                                , AA.ACTOADMINISTRATIVO
                                , V.RETIRONUMEROACTOADMINISTRATIVO NUMEROACTOADMINISTRATIVO
                                , V.RETIROFECHAACTOADMINISTRATIVO FECHAACTOADMINISTRATIVO
                                , V.POSESIONFECHA
                                , V.RETIROFECHA FECHAINI
                                , V.RETIROFECHA FECHAFIN
                                , VD.BASICO
                                , VD.BASICOENCARGO
                                , 'S' ESNOVEDADRETIRO
                                , VD.NUMVINCULACION
                                , VD.VINCULACIONDET
                                , {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABCONSOLIDADA
                                , V.CODEMPLEADO
                                , 'S' ESNOVEDADVINCULACION
                                , {motor.Sql.ConvNumber("0", proveedor)} CODNOVEDAD
                                , V.RETIROCODACTOADMINISTRATIVO CODACTOADMINISTRATIVO
                                , V.POSESIONCODACTOADMINISTRATIVO
                                , V.POSESIONNUMERO
                                , NULL DIASAUSENCIAS
                                FROM VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                                LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.RETIROCODACTOADMINISTRATIVO
                                WHERE V.CODEMPLEADO = {motor.CrearParamEF(parameters, codEmpleado, proveedor)}
                                AND V.RETIROFECHA IS NOT NULL AND V.RETIROCONFIRMADO IS NOT NULL AND V.RETIROCONFIRMADO = 'S'
                                AND V.CODVINCULACIONESTADO IN (1, 2)
                                AND VD.TIPOREG IN (1, 2)
                                AND VD.FECHAINI IS NOT NULL 
                                AND {motor.Sql.Owner(proveedor)}ALIASNUMERO_FRH('IXDEDOR_DESQU', {motor.Sql.ConvChar("VD.CODESQUEMA", proveedor)}) = '1'
                                AND VD.FECHAINI = (
                                    SELECT MAX(VD2.FECHAINI)
                                    FROM VINCULACIONDET_TPP VD2
                                    WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                                    AND VD2.TIPOREG IN (1, 2)
                                    AND VD2.FECHAINI IS NOT NULL
                                    AND {motor.Sql.Owner(proveedor)}ALIASNUMERO_FRH('IXDEDOR_DESQU', {motor.Sql.ConvChar("VD2.CODESQUEMA", proveedor)}) = '1' 
                                )
                                UNION
                                SELECT 
                                {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABORAL
                                , {motor.Sql.ConvNumber(Motor.CrearParamEF(parameters, codPrestacionEconomica, proveedor), proveedor)} CODPRESTACIONECONOMICA
                                , {motor.Sql.ConvNumber(Motor.CrearParamEF(parameters, codEntidad, proveedor), proveedor)} CODENTIDAD
                                , 'Vinculacion' NOVEDAD
                                , AA.ACTOADMINISTRATIVO
                                , V.NOMBRAMIENTONUMERO NUMEROACTOADMINISTRATIVO
                                , V.NOMBRAMIENTOFECHA FECHAACTOADMINISTRATIVO
                                , V.POSESIONFECHA
                                , V.FECHAINGRESOEMPRESA FECHAINI
                                , V.RETIROFECHA FECHAFIN
                                , VD.BASICO
                                , VD.BASICOENCARGO
                                , 'N' ESNOVEDADRETIRO
                                , VD.NUMVINCULACION
                                , VD.VINCULACIONDET
                                , {motor.Sql.ConvNumber("0", proveedor)} CODHISTORIALABCONSOLIDADA
                                , V.CODEMPLEADO
                                , 'S' ESNOVEDADVINCULACION
                                , {motor.Sql.ConvNumber("0", proveedor)} CODNOVEDAD
                                , V.NOMBRAMIENTOCODACTOADMIN CODACTOADMINISTRATIVO
                                , V.POSESIONCODACTOADMINISTRATIVO
                                , V.POSESIONNUMERO
                                , NULL DIASAUSENCIAS
                                FROM VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                                LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.NOMBRAMIENTOCODACTOADMIN
                                WHERE V.CODEMPLEADO = {motor.CrearParamEF(parameters, codEmpleado, proveedor)}
                                AND V.CODVINCULACIONESTADO IN (1, 2)
                                AND VD.TIPOREG IN (1, 2)
                                AND VD.FECHAINI IS NOT NULL 
                                AND {motor.Sql.Owner(proveedor)}ALIASNUMERO_FRH('IXDEDOR_DESQU', {motor.Sql.ConvChar("VD.CODESQUEMA", proveedor)}) = '1'
                                AND VD.FECHAINI = (
                                    SELECT MAX(VD2.FECHAINI)
                                    FROM VINCULACIONDET_TPP VD2
                                    WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                                    AND VD2.TIPOREG IN (1, 2)
                                    AND VD2.FECHAINI IS NOT NULL
                                    AND {motor.Sql.Owner(proveedor)}ALIASNUMERO_FRH('IXDEDOR_DESQU', {motor.Sql.ConvChar("VD2.CODESQUEMA", proveedor)}) = '1' 
                                )
                                ORDER BY FECHAINI";

                // Dapper takes the collected parameters with their names, values and DbType as
                // created by CrearParamEF.
                var dynamicParameters = new DynamicParameters();
                foreach (var param in parameters)
                {
                    dynamicParameters.Add(param.ParameterName, param.Value, param.DbType);
                }

                return dbConnection.Query<HistoriaLaboral_MPE>(qry, dynamicParameters).ToList();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the entity and the three input codes in the
                // message. Only the original message is carried over, not the original exception
                // object.
                throw new Exception($"Params: {Motor.Certificado.Entidad}-{codPrestacionEconomica}-{codEmpleado}-{codEntidad}. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the start and end dates of detail rows of one vinculación whose labor situation
        /// is in the given list and whose FECHAINI falls between fechaIni and fechaFin, both ends
        /// included. Only detail rows of type 1 or 2 with a start date count.
        /// </summary>
        public List<VinculacionDetAusencia_TO> CargarVinculacionDetAusencia(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string situacionesLaboralesAusencias, string cadenaConexion)
        {
            // A comma-separated list of situation codes, for example "3,7", which becomes "3" and
            // "7". Codes are compared as text against CODSITUACIONLABORAL.ToString(), so the
            // entries must have no spaces.
            var sla = situacionesLaboralesAusencias.Split(",").ToList();

            try
            {
                using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
                {
                    var listado = contexto.VinculacionDet_MPP.Where(vd => vd.NUMVINCULACION == numVinculacion
                    && vd.FECHAINI != null
                    && (vd.TIPOREG == 1 || vd.TIPOREG == 2)
                    && vd.FECHAINI >= fechaIni
                    && vd.FECHAINI <= fechaFin
                    && sla.Contains(vd.CODSITUACIONLABORAL.ToString()))
                    .Select(vd => new VinculacionDetAusencia_TO()
                    {
                        FECHAINI = vd.FECHAINI.Value,
                        FECHAFIN = vd.FECHAFIN
                    }).ToList();

                    return listado;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Gives the rows consecutive codes, starting at the current maximum plus one, and saves
        /// them all in one SaveChanges. Example: with a maximum of 40 and three rows, the codes are
        /// 41, 42 and 43. An empty list saves nothing.
        /// </summary>
        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // The starting code is read through _contexto, not through the
                // PEParticularContexto that stores the rows.
                decimal codHistoriaLaboral = ObtenerConsecutivoHistoriaLaboral();
                foreach (var historia in historiaLaboralLista)
                {
                    historia.CODHISTORIALABORAL = codHistoriaLaboral;
                    codHistoriaLaboral++;
                }

                contexto.HistoriaLaboral_MPE.AddRange(historiaLaboralLista);
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes every salary-history row of the prestación. When there are none, it returns
        /// without calling SaveChanges.
        /// </summary>
        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var items = contexto.HistoriaSalarial_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
                if (items.Count == 0)
                    return;

                contexto.HistoriaSalarial_MPE.RemoveRange(items);

                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the latest end date across the employee's vinculaciones. A vinculación with a
        /// confirmed retirement ('S' with a date) counts as its retirement date, and any other
        /// vinculación counts as the current time.
        /// </summary>
        public DateTime? HistoriaSalarialFechaHasta(Motor motor, decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                DateTime fechaActual = DateTime.Now;

                // Example: one vinculación retired and confirmed, another still active. The active
                // one counts as now, so the result is now. Only when every vinculación is
                // confirmed retired does the latest retirement date win.
                return contexto.Vinculacion_MPP.Where(v => v.CODEMPLEADO == codEmpleado).Select(v => v.RETIROFECHA != null && v.RETIROCONFIRMADO == "S" ? v.RETIROFECHA : fechaActual).Max();
            }
        }

        /// <summary>
        /// Works like InsertarHistoriaLaboral, but the starting code comes from
        /// HistoriaSalarial_MPE through cadenaConexion. For example, a maximum of 9 and two rows
        /// gives codes 10 and 11.
        /// </summary>
        public void InsertarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista, string cadenaConexion)
        {
            // Computed in its own short-lived context, which is disposed before the context that
            // saves the rows is opened.
            decimal codHistoriaSalarial = ObtenerConsecutivoHistoriaSalarial(cadenaConexion);

            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                foreach (var historia in historiaSalarialLista)
                {
                    historia.CODHISTORIASALARIAL = codHistoriaSalarial;
                    codHistoriaSalarial++;
                }

                contexto.HistoriaSalarial_MPE.AddRange(historiaSalarialLista);
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the current maximum plus one, or 1 when the table is empty.
        /// </summary>
        private decimal ObtenerConsecutivoHistoriaSalarial(string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                decimal consecutivo = 0;

                if (contexto.HistoriaSalarial_MPE.Any())
                    consecutivo = contexto.HistoriaSalarial_MPE.Max(x => x.CODHISTORIASALARIAL);

                return consecutivo + 1m;
            }
        }
        #endregion

        /// <summary>
        /// Sets only CARGARHISTORIA on the tracked row and saves it.
        /// </summary>
        public void ActualizarCargarHistoria(decimal codPrestacionEconomica, string cargarHistoria, string esHisLabConsolidada)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            prestacionEconomica.CARGARHISTORIA = cargarHistoria;

            _peContexto.SaveChanges();
        }


        #region Transaction

        /// <summary>
        /// Moves a prestación to its next step. Each optional update runs only if its flag is set
        /// and the prestación carries the needed data. The given process step then always gets
        /// codEstadoPaso, and a new step is added if one is supplied. The transaction is opened on
        /// _peContexto. The step update and the new step row are saved through separate
        /// PEParticularContexto instances built from cadenaConexion.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionEconomica_MPE prestacionEconomica, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo,
            bool actualizarEstadoPrestacion = true,
            bool actualizarFechaSolicitud = false,
            bool actualizarRadicadoYAsignacion = false,
            bool actualizarUsuarioCertificado = false,
            bool actualizarUsuarioDocumentos = false,
            bool actualizarUsuarioGalbedex = false, string cadenaConexion = "")
        {
            using (var transaction = _peContexto.Database.BeginTransaction())
            {
                // A state of 0 or less is treated as "no state change".
                if (actualizarEstadoPrestacion && prestacionEconomica.CODESTADOPRESTACION > 0)
                    ActualizarEstadoPrestacion(prestacionEconomica);

                if (actualizarFechaSolicitud && prestacionEconomica.FECHASOLICITUD.HasValue)
                {
                    ActualizarFechaSolicitudPrestacion(prestacionEconomica);
                    // This can set FECHAFIN to the request date. If the radicado branch below also
                    // runs, it sets FECHAFIN again from FECHANURF, so the later value replaces
                    // this one.
                    ActualizarFechaFinPrestacionRetroactiva(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.FECHASOLICITUD.Value);
                }

                // The radicado number, its date and the assigned user must all be present. If any
                // is missing, the whole block is skipped.
                if (actualizarRadicadoYAsignacion && !string.IsNullOrWhiteSpace(prestacionEconomica.NUMERONURF) && prestacionEconomica.FECHANURF != null &&
                    !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOASIGNADO))
                {
                    ActualizarRadicadoYAsignacion(prestacionEconomica);
                    ActualizarFechaFinPrestacionRetroactiva(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.FECHANURF.Value);
                }

                if (actualizarUsuarioCertificado && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOCERTIFICADO))
                    ActualizarUsuarioCertificado(prestacionEconomica);

                if (actualizarUsuarioDocumentos && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIODOCUMENTOS))
                    ActualizarUsuarioDocumentos(prestacionEconomica);

                if (actualizarUsuarioGalbedex && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOFOMAG))
                    ActualizarUsuarioGalbedex(prestacionEconomica);

                // Runs on every call, whatever the flags are. The step must exist.
                ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, cadenaConexion);

                // The new step gets its code, date and user from InsertarProcesoPrestacion.
                if (procesoPrestacionNuevo != null)
                {
                    var contextoParticular = new PEParticularContexto(cadenaConexion, Motor.Settings);
                    InsertarProcesoPrestacion(procesoPrestacionNuevo, contextoParticular);
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Copies the state from the argument and stamps FECHAESTADO with the current time.
        /// </summary>
        public void ActualizarEstadoPrestacion(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION;
            prestaEconomicaActual.FECHAESTADO = DateTime.Now;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Copies only FECHASOLICITUD onto the tracked row.
        /// </summary>
        public void ActualizarFechaSolicitudPrestacion(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.FECHASOLICITUD = prestacionEconomica.FECHASOLICITUD;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Sets FECHAFIN to fechaFin, but only for prestaciones under the retroactive severance
        /// regime. The two cese-aporte retirement types are left untouched. Any other type without
        /// a regime on its information row raises an ApplicationException. A prestación that has no
        /// information row also raises one.
        /// </summary>
        public void ActualizarFechaFinPrestacionRetroactiva(decimal codPrestacionEconomica, DateTime fechaFin)
        {
            var informacion = (from pe in _peContexto.PrestacionEconomica_MPE
                               join pi in _peContexto.PrestacionInformacion_MPE on pe.CODPRESTACIONECONOMICA equals pi.CODPRESTACIONECONOMICA
                               where pe.CODPRESTACIONECONOMICA == codPrestacionEconomica
                               select new { PrestacionEconomica = pe, PrestacionInformacion = pi }).FirstOrDefault();

            if (informacion == null)
                throw new ApplicationException($"No fue posible cargar la prestación con código {codPrestacionEconomica}");

            if (informacion.PrestacionEconomica.CODTIPOPRESTACION != (decimal)CodigosTablaMaestra_TO.TipoPrestacion.RetiroDefinitivoCeseAporte &&
                informacion.PrestacionEconomica.CODTIPOPRESTACION != (decimal)CodigosTablaMaestra_TO.TipoPrestacion.RetiroParcialCeseAporte)
            {
                if (!informacion.PrestacionInformacion.CODREGIMENCESANTIASFG.HasValue)
                    throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");

                // Example: a type other than the two exempt ones, with CODREGIMENCESANTIASFG equal
                // to CesantiasRetroactivo, gets FECHAFIN set. Any other regime leaves FECHAFIN as
                // it was, without an error.
                if (informacion.PrestacionInformacion.CODREGIMENCESANTIASFG.Value == (int)CodigosTablaMaestra_TO.RegimenCesantias.CesantiasRetroactivo)
                {
                    PrestacionEconomica_MPE prestaEconomicaActual = Seleccionar(codPrestacionEconomica);
                    prestaEconomicaActual.FECHAFIN = fechaFin;
                    _peContexto.SaveChanges();
                }
            }

        }

        /// <summary>
        /// Copies the radicado number, its date and the assigned user together in one save.
        /// </summary>
        public void ActualizarRadicadoYAsignacion(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.NUMERONURF = prestacionEconomica.NUMERONURF;
            prestaEconomicaActual.FECHANURF = prestacionEconomica.FECHANURF;
            prestaEconomicaActual.USUARIOASIGNADO = prestacionEconomica.USUARIOASIGNADO;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Stores the combined certifier value and then updates the assignment row from it. The
        /// value must hold at least two parts separated by '|'. For example, "u1|u2" gives u1 as
        /// the labor certifier and u2 as the salary certifier. Both approvals are reset to "N" each
        /// time.
        /// </summary>
        public void ActualizarUsuarioCertificado(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.USUARIOCERTIFICADO = prestacionEconomica.USUARIOCERTIFICADO;
            _peContexto.SaveChanges();

            //Insertar o Editar el PrestacionAsignacion_MPE
            var prestacionAsignacion = new PrestacionAsignacion_MPE();
            prestacionAsignacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
            var usuarios = prestacionEconomica.USUARIOCERTIFICADO.Split('|');
            prestacionAsignacion.USUARIOCERLABORAL = usuarios[0];
            prestacionAsignacion.APROBADOCERLABORAL = "N";
            prestacionAsignacion.USUARIOCERSALARIAL = usuarios[1];
            prestacionAsignacion.APROBADOCERSALARIAL = "N";

            EditarPrestacionAsignacion(prestacionAsignacion);
        }

        /// <summary>
        /// Inserts the assignment row when none exists for the prestación. Otherwise it copies the
        /// four user and approval fields onto the existing row. In both cases the change is saved
        /// through _peContexto.
        /// </summary>
        public void EditarPrestacionAsignacion(PrestacionAsignacion_MPE prestacionAsignacion)
        {
            var prestacionAsignacionActual = SeleccionarPrestacionAsignacion(prestacionAsignacion.CODPRESTACIONECONOMICA);

            if (prestacionAsignacionActual == null)
            {
                _peContexto.PrestacionAsignacion_MPE.Add(prestacionAsignacion);
                _peContexto.SaveChanges();
            }
            else
            {
                prestacionAsignacionActual.USUARIOCERLABORAL = prestacionAsignacion.USUARIOCERLABORAL;
                prestacionAsignacionActual.APROBADOCERLABORAL = prestacionAsignacion.APROBADOCERLABORAL;
                prestacionAsignacionActual.USUARIOCERSALARIAL = prestacionAsignacion.USUARIOCERSALARIAL;
                prestacionAsignacionActual.APROBADOCERSALARIAL = prestacionAsignacion.APROBADOCERSALARIAL;

                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Copies only USUARIODOCUMENTOS onto the tracked row.
        /// </summary>
        public void ActualizarUsuarioDocumentos(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestaEconomicaActual.USUARIODOCUMENTOS = prestacionEconomica.USUARIODOCUMENTOS;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// The first user written is kept. Later calls change nothing once USUARIOFOMAG holds a
        /// value, and a missing prestación is ignored.
        /// </summary>
        public void ActualizarUsuarioGalbedex(PrestacionEconomica_MPE prestacionEconomica)
        {
            var prestaEconomicaActual = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA);
            if (prestaEconomicaActual != null && string.IsNullOrWhiteSpace(prestaEconomicaActual.USUARIOFOMAG))
            {
                prestaEconomicaActual.USUARIOFOMAG = prestacionEconomica.USUARIOFOMAG;

                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Sets the step's state and stamps the modification time and Motor.Usuario. It uses its
        /// own context, which is disposed when the method returns.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string cadenaConexion)
        {
            using (PEParticularContexto contextoParticularTemp = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {

                // The step must exist in the database behind cadenaConexion.
                var procesoPrestacion = SeleccionarProcesoPrestacion(codProcesoPrestacion, contextoParticularTemp);
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = Motor.Usuario;
                contextoParticularTemp.SaveChanges();
            }
        }

        /// <summary>
        /// Searches the context passed in, which the callers always supply.
        /// </summary>
        public ProcesoPrestacion_MPE SeleccionarProcesoPrestacion(decimal codProcesoPrestacion, PEParticularContexto contexto = null) =>
            contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);

        /// <summary>
        /// Returns the active user with the fewest assignment rows in which the property named by
        /// campoUsuario equals that user. Ties go to the user listed first, because OrderBy keeps
        /// the input order. Counting is done in memory over all assignment rows. campoUsuario must
        /// name a public property of PrestacionAsignacion_MPE.
        /// </summary>
        public string BuscarUsuarioAsignar2(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario, string cadenaConexion)
        {
            using (PEParticularContexto contextoParticularTemp = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var usuagrios = contextoParticularTemp.Usuario_MH.Where(u => u.INACTIVO == "N").ToList();
                var prestaciones = _peContexto.PrestacionAsignacion_MPE.ToList();

                var usuarioMenosAsignado = usuagrios.Select(u => new
                {
                    Usuario = u,
                    PrestacionesCount = prestaciones.Count(pa => GetValue(pa, campoUsuario)?.ToString() == u.USUARIO)
                })
                .OrderBy(x => x.PrestacionesCount)
                .FirstOrDefault();

                // Null when there are no active users.
                return usuarioMenosAsignado?.Usuario.USUARIO;
            }
        }

        /// <summary>
        /// Reads a public property by name through reflection, so BuscarUsuarioAsignar2 can count
        /// against any user column.
        /// </summary>
        private object GetValue(object obj, string propertyName)
        {
            var prop = obj.GetType().GetProperty(propertyName);
            return prop.GetValue(obj);
        }
        #endregion

        #region Prestacion de ro previo
        /// <summary>
        /// Returns the employee's prestaciones that already have a radicado number. It uses the
        /// given context if one is passed, and _contexto otherwise.
        /// </summary>
        public List<PrestacionEconomica_MPE_TO> SeleccionarRoPrevio(decimal codEmpleado, BDContextoPrestacionesEconomicas_TO contexto = null) =>
            (contexto ?? _contexto).PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado && !string.IsNullOrEmpty(x.NUMERONURF)).ToList();

        /// <summary>
        /// Returns null when the entity code does not exist.
        /// </summary>
        public Entidad_MH_TO SeleccionarEntidad(decimal codEntidad) =>
            _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);

        /// <summary>
        /// Returns an empty list when the prestación has no inconsistencies.
        /// </summary>
        public List<Inconsistencia_MPE_TO> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            return _contexto.Inconsistencia_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }

        /// <summary>
        /// Returns the current maximum labor-history code in _contexto plus one, or 1 when the
        /// table is empty.
        /// </summary>
        private decimal ObtenerConsecutivoHistoriaLaboral()
        {
            decimal consecutivo = 0;

            if (_contexto.HistoriaLaboral_MPE.Any())
                consecutivo = _contexto.HistoriaLaboral_MPE.Max(x => x.CODHISTORIALABORAL);

            return consecutivo + 1m;
        }
        #endregion

        /// <summary>
        /// Picks the active user who holds the given permission on objeto and has the fewest
        /// prestaciones in the given states. Users are counted by matching the column named by
        /// campoUsuario.
        /// </summary>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario)
        {
            // The column name goes straight into the SQL text and cannot be bound as a parameter,
            // so only letters, digits and '_' are accepted. A null name passes this check.
            if (campoUsuario != null && !campoUsuario.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Campo de usuario no válido", nameof(campoUsuario));

            // LEFT JOIN keeps users with no matching prestación, and the CASE counts them as 0.
            // Ascending CANTIDAD puts the least-loaded user first. estadosValidos is joined into
            // the IN list as numbers.
            string sql = $@"SELECT T.USUARIO FROM (
                            SELECT RU.USUARIO, SUM(CASE WHEN PE.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                            FROM (
                                SELECT DISTINCT RU.USUARIO 
                                FROM ACCIONOBJETO_TH AO
                                INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                                INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                                INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                                WHERE UPPER(AO.OBJETO) = :objeto
                                AND AO.PERMISO = :permiso
                                AND U.INACTIVO = 'N'
                            ) RU
                            LEFT JOIN PRESTACIONECONOMICA_TPE PE
                            ON PE.{campoUsuario} = RU.USUARIO
                            AND PE.CODESTADOPRESTACION IN ({string.Join(",", estadosValidos)})
                            GROUP BY RU.USUARIO
                        ) T
                        ORDER BY T.CANTIDAD";

            // objeto is upper-cased to match UPPER(AO.OBJETO). Returns null when no active user
            // has the permission.
            return _dbConnection.Query<string>(sql, new { objeto = objeto.ToUpper(), permiso }).FirstOrDefault();
        }

        /// <summary>
        /// Returns an empty list when the alias has no entries.
        /// </summary>
        public List<AliasNumeroDet_MH_TO> SeleccionarAliasLista(string codAliasNumero) =>
           _contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();

        /// <summary>
        /// Uses its own context on Motor's connection string and disposes it after the lookup.
        /// Returns null when the pair is not found.
        /// </summary>
        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            using (BDContextoPrestacionesEconomicas_TO contexto = new BDContextoPrestacionesEconomicas_TO(Motor, Motor.CadenaConexionBDContextoPrestacionesEconomicasTO))
            {
                return contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            }
        }

        /// <summary>
        /// Returns null when the prestación has no fallo row.
        /// </summary>
        public PrestacionFallo_MPE_TO SeleccionarPrestacionFallo(decimal codPrestacionEconomica) =>
            _contexto.PrestacionFallo_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

        /// <summary>
        /// Returns a new empty list for every code.
        /// </summary>
        public List<Anticipo_TO> SeleccionarAnticipos(decimal codPrestacionEconomica)
        {
            return new List<Anticipo_TO>();
        }

        /// <summary>
        /// True when any other prestación has an information row with the same matrícula. The
        /// prestación being checked is left out, so its own value never counts as a duplicate.
        /// </summary>
        public bool ExisteMatriculaInmobiliaria(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            var result = (from pe in _contexto.PrestacionEconomica_MPE
                          join iv in _contexto.InformacionVivienda_MPE on pe.CODPRESTACIONECONOMICA equals iv.CODPRESTACIONECONOMICA
                          where pe.CODPRESTACIONECONOMICA != codPrestacionEconomica && iv.MATRICULAINMOBILIARIA == matriculaInmobiliaria
                          select pe).FirstOrDefault();

            return (result != null);
        }

        /// <summary>
        /// First raises InvalidOperationException when the configuration code is missing.
        /// </summary>
        public string ObtenerConfiguracion(int codConfiguracion) =>
            _PEPrestacionContexto.Configuracion_MH.First(x => x.CODCONFIGURACION == codConfiguracion).CONFIGURACION;
    }
}

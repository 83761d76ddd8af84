/*
 * Data-access methods of a partial class for economic benefits, run over Entity Framework with raw
 * SQL and LINQ. Most methods use the shared _contexto field, but CargarHistoriaSalarial opens its
 * own context from the given motor. Query methods pass values through Motor.CrearParamEF into a
 * list that goes with the SQL text to SqlQuery. New keys are found by taking the table maximum
 * plus one. A desistance is recorded inside one transaction, in this order: update the benefit,
 * close its latest process step, then add a desisted step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using LinqKit;
using System.Data.Entity;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using InformacionGeneral = FendaNo.Modelo.PE.TO.InformacionGeneral_TO;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Clase que realiza los procesos de la prestación económica
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        #region Historia Salarial

        //Carga datos de Historia Salarial
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(Motor motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, DateTime fechaDesde, DateTime fechaCorte)
        {
            // The context is built from the motor argument and disposed when the method returns,
            // so these rows are read apart from _contexto and are not tracked by it.
            using (var _contexto = new BDContextoPrestacionesEconomicas(motor))
            {
                // Collects the parameter values produced by each Motor.CrearParamEF call below;
                // the same list, as an array, is handed to SqlQuery with the finished text.
                var lista = new List<object>();
                // Three UNIONed branches tagged by TIPO. 'L' reads liquidation lines with state
                // 'H', dated on or after fechaDesde, whose concept is in collection CERHISSAL.
                // They are grouped per link, period and concept. A TIPOCONCEPTO 'F' concept keeps
                // its largest value; any other concept sums its lines, with class 'RI' lines
                // negated, so lines of 100 and 30 (RI) give 70. The link detail joined is the one
                // with the latest FECHAINI on or before the line date that is still open then, or
                // whose link has a confirmed retirement.
                string sql = $@"SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codPrestacionEconomica))} CODPRESTACIONECONOMICA
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codEntidad))} CODENTIDAD
                    , VD.CODEMPLEADO
                    , VD.NUMVINCULACION
                    , L.FECHAINI
                    , L.FECHA FECHAFIN
                    , VD.GRADO
                    , CC.CODCONCEPTO
                    , C.CONCEPTO
                    , CASE C.TIPOCONCEPTO WHEN 'F' THEN MAX(L.VALOR) ELSE SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) END VALOR
                    , VD.BASICO
                    , C.TIPOCONCEPTO
                    , 'L' TIPO
                    FROM LIQUIDACION_TCL L
                    INNER JOIN VINCULACIONDET_TPP VD ON L.NUMVINCULACION = VD.NUMVINCULACION
                    INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON L.CODCONCEPTO = CC.CODCONCEPTO
                    INNER JOIN CONCEPTO_TCL C ON CC.CODCONCEPTO = C.CODCONCEPTO
                    WHERE VD.CODEMPLEADO = {Motor.CrearParamEF(lista, codEmpleado)}
                    AND CC.CODCOLECCION = 'CERHISSAL'
                    AND L.FECHA >= {Motor.CrearParamEF(lista, fechaDesde)}
                    AND L.ESTADO = 'H'
                    AND {Motor.Sql.Owner()}ALIASNUMERO_FRH('IXDEDOR_DESQU', {Motor.Sql.ConvChar("VD.CODESQUEMA")}) = '1'
                    AND VD.FECHAINI IS NOT NULL
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI = (
                        SELECT MAX(V2.FECHAINI) FROM VINCULACIONDET_TPP V2
                        WHERE V2.CODEMPLEADO = VD.CODEMPLEADO
                        AND V2.FECHAINI IS NOT NULL
                        AND V2.TIPOREG IN (1, 2)
                        AND V2.FECHAINI <= L.FECHA
                        AND (V2.FECHAFIN IS NULL OR V2.FECHAFIN >= L.FECHA OR (V.RETIROCONFIRMADO = 'S' AND V.RETIROFECHA IS NOT NULL))
                    )
                    GROUP BY VD.CODEMPLEADO
                    , VD.NUMVINCULACION
                    , L.FECHAINI
                    , L.FECHA
                    , VD.GRADO
                    , CC.CODCONCEPTO
                    , C.CONCEPTO
                    , VD.BASICO
                    , C.TIPOCONCEPTO
                    UNION
                    SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codPrestacionEconomica))} CODPRESTACIONECONOMICA
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codEntidad))} CODENTIDAD
                    , VD.CODEMPLEADO
                    , VD.NUMVINCULACION
                    , VE.FECHAINI
                    , CASE WHEN VE.FECHAFIN IS NOT NULL AND VE.FECHAFIN <= {Motor.CrearParamEF(lista, fechaCorte)} THEN VE.FECHAFIN ELSE {Motor.CrearParamEF(lista, fechaCorte)} END FECHAFIN
                    , VD.GRADO
                    , VE.CODVARIABLE CODCONCEPTO
                    , V.VARIABLE CONCEPTO
                    , VE.VALOR
                    , VD.BASICO
                    , 'V' TIPOCONCEPTO
                    , 'V' TIPO
                    FROM VINCULACIONDET_TPP VD
                    INNER JOIN ALIASNUMERODET_TH AN ON AN.CODALIASNUMERO = 'PREECOFACVAR'
                    INNER JOIN VARIABLEESQUEMA_TCL VE ON AN.CODENTRADA = VE.CODVARIABLE
                    INNER JOIN VARIABLE_TCL V ON VE.CODVARIABLE = V.CODVARIABLE
                    WHERE VD.CODEMPLEADO = {Motor.CrearParamEF(lista, codEmpleado)}
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI IS NOT NULL 
                    AND VD.FECHAINI <= {Motor.CrearParamEF(lista, fechaCorte)}
                    AND (VD.FECHAFIN >= {Motor.CrearParamEF(lista, fechaCorte)} OR VD.FECHAFIN IS NULL)
                    AND {Motor.Sql.Owner()}ALIASNUMERO_FRH('IXDEDOR_DESQU', {Motor.Sql.ConvChar("VD.CODESQUEMA")}) = '1'                    
                    AND (VE.CODESQUEMA = VD.CODESQUEMA OR VE.CODESQUEMA IS NULL)
                    AND VE.FECHAINI <= {Motor.CrearParamEF(lista, fechaCorte)}
                    AND (VE.FECHAFIN >= {Motor.CrearParamEF(lista, fechaCorte)} OR VE.FECHAFIN IS NULL)
                    UNION
                    SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codPrestacionEconomica))} CODPRESTACIONECONOMICA
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(lista, codEntidad))} CODENTIDAD
                    , VD.CODEMPLEADO
                    , VD.NUMVINCULACION
                    , NP.FECHAINI
                    , CASE WHEN NP.FECHAFIN IS NOT NULL AND NP.FECHAFIN <= {Motor.CrearParamEF(lista, fechaCorte)} THEN NP.FECHAFIN ELSE {Motor.CrearParamEF(lista, fechaCorte)} END FECHAFIN
                    , VD.GRADO
                    , NP.CODCONCEPTO
                    , C.CONCEPTO
                    , NP.VALOR
                    , VD.BASICO
                    , 'N' TIPOCONCEPTO
                    , 'N' TIPO
                    FROM VINCULACIONDET_TPP VD
                    INNER JOIN ALIASNUMERODET_TH AN ON AN.CODALIASNUMERO = 'PREECOFACNOV'
                    INNER JOIN NOVPERIODICA_TCL NP ON VD.NUMVINCULACION = NP.NUMVINCULACION AND AN.CODSALIDA = NP.CODCONCEPTO
                    INNER JOIN CONCEPTO_TCL C ON NP.CODCONCEPTO = C.CODCONCEPTO
                    WHERE VD.CODEMPLEADO = {Motor.CrearParamEF(lista, codEmpleado)}
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI IS NOT NULL
                    AND VD.FECHAINI <= {Motor.CrearParamEF(lista, fechaCorte)}
                    AND (VD.FECHAFIN >= {Motor.CrearParamEF(lista, fechaCorte)} OR VD.FECHAFIN IS NULL)
                    AND {Motor.Sql.Owner()}ALIASNUMERO_FRH('IXDEDOR_DESQU', {Motor.Sql.ConvChar("VD.CODESQUEMA")}) = '1'
                    AND NP.FECHAINI <= {Motor.CrearParamEF(lista, fechaCorte)}
                    AND (NP.FECHAFIN >= {Motor.CrearParamEF(lista, fechaCorte)} OR NP.FECHAFIN IS NULL)
                    ORDER BY FECHAFIN, CODCONCEPTO";
                // The 'V' rows are scheme variables listed under PREECOFACVAR, and the 'N' rows
                // are periodic novelties whose concept is listed under PREECOFACNOV. Both are
                // taken for the link detail in force at fechaCorte and must themselves be in force
                // then. Their FECHAFIN is capped at fechaCorte. Every row carries
                // CODHISTORIASALARIAL 0, the UNION drops duplicate rows, and results come ordered
                // by FECHAFIN, then CODCONCEPTO.
                List<HistoriaSalarial_MPE> listadatos = _contexto.Database.SqlQuery<HistoriaSalarial_MPE>(sql, lista.ToArray()).ToList();
                return listadatos;
            }
        }

        //Devuelve el último código de Historia Salarial de la tabla
        private decimal ObtenerConsecutivoHistoriaSalarial()
        {
            // Starts at zero so an empty table yields key 1; Max is only called after Any confirms
            // rows exist.
            decimal codHistoriaSalarial = 0;
            if (_contexto.HistoriaSalarial_MPE.Any())
                codHistoriaSalarial = _contexto.HistoriaSalarial_MPE.Max(x => x.CODHISTORIASALARIAL);

            // Next key is the current maximum plus one, e.g. a highest stored key of 57 returns
            // 58.
            return codHistoriaSalarial + 1;
        }

        //Inserta en la tabla HistoriaSalarial_MPE
        public void InsertarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista)
        {
            // Replaces the placeholder key with consecutive values from the table maximum: with a
            // maximum of 57, a three-item list gets 58, 59 and 60 in list order. An empty list
            // adds nothing.
            var consecutivo = ObtenerConsecutivoHistoriaSalarial();
            foreach (var item in historiaSalarialLista)
            {
                item.CODHISTORIASALARIAL = consecutivo;
                consecutivo++;
            }
            _contexto.HistoriaSalarial_MPE.AddRange(historiaSalarialLista);
            _contexto.SaveChanges();
        }

        //Selecciona los datos de HistoriaSalarial_MPE
        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            // Returns every stored history row of the given benefit, in no set order.
            return _contexto.HistoriaSalarial_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }


        #endregion Historia Salarial

        #region Información general
        /// <summary>
        /// Reads the header data of one benefit as an InformacionGeneral object.
        /// </summary>
        public InformacionGeneral CargarInformacionGeneral(decimal codPrestacionEconomica)
        {
            var lista = new List<object>();
            // TIPOPRESTACION shows the parent type's name when the parent code is 5, 6 or 7,
            // otherwise the benefit's own type, which always fills SUBTIPOPRESTACION. The LEFT
            // JOINs keep the row when there is no parent type or no matching state.
            var sql = $@"
SELECT
CASE WHEN TPA.CODTIPOPRESTACION IN (5, 6, 7) THEN TPA.TIPOPRESTACION ELSE TP.TIPOPRESTACION END TIPOPRESTACION
, TP.TIPOPRESTACION SUBTIPOPRESTACION
, EP.ESTADOPRESTACION
, PE.NUMERONURF NUMERORADICADO
, PE.FECHANURF FECHARADICADO
, PE.CODESTADOPRESTACION
, PE.RADICADOPOROFICIO
, PE.FECHASOLICITUD
FROM PRESTACIONECONOMICA_TPE PE
INNER JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
LEFT JOIN TIPOPRESTACION_TPE TPA ON TPA.CODTIPOPRESTACION = TP.CODTIPOPRESTACIONPADRE
LEFT JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
WHERE PE.CODPRESTACIONECONOMICA = {Motor.CrearParamEF(lista, codPrestacionEconomica)}";

            // Returns null when no benefit has the given code.
            InformacionGeneral informacion = _contexto.Database.SqlQuery<InformacionGeneral>(sql, lista.ToArray()).FirstOrDefault();

            return informacion;
        }
        #endregion

        #region "Desistimiento"
        /// <summary>
        /// Marks a benefit as desisted, storing the motive, observation and desisting user.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento, string obsDesistimiento, string usuarioDesiste)
        {
            // Wraps the steps below in one transaction: the nested SaveChanges calls only become
            // permanent at Commit, and disposing the transaction uncommitted rolls them back.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // The motive and observation are set on this loaded object, and
                // ActuailzarDesistimientoCes then reloads the benefit by code and copies them from
                // it.
                var request = Seleccionar(codPrestacionEconomica, null);
                request.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                request.OBSDESISTIMIENTO = obsDesistimiento;

                //Actualiza campos de desistimiento en PrestacionEconomica_MPE
                ActuailzarDesistimientoCes(request, usuarioDesiste);

                //Busca en el proceso prestacion el paso más reciente y actualiza su estado
                var PrestacionEco = SeleccionarProcesoPrestacion(request.CODPRESTACIONECONOMICA).FirstOrDefault();
                // SeleccionarProcesoPrestacion sorts by descending code, so the first element is
                // the step with the highest CODPROCESOPRESTACION. It must be closed before the
                // desisted step is inserted, or that new step would become the highest.
                ActualizarEstadoCes(PrestacionEco.CODPROCESOPRESTACION);


                //Inserta proceso que configura Desistimiento
                InsertarProcesoPrestacionDesistido(request.CODPRESTACIONECONOMICA);

                // Saves anything still pending before the transaction is committed.
                _contexto.SaveChanges();
                transaccion.Commit();
            }

        }

        /// <summary>
        /// Appends the final desisted step to the benefit's process history.
        /// </summary>
        private void InsertarProcesoPrestacionDesistido(decimal codPrestacion)
        {
            // Step 10 with step state 5 and benefit state 99, the same state 99 that
            // ActuailzarDesistimientoCes writes on the benefit. The key comes from
            // ObtenerConsecutivoProcesoPrestacion, and the user from the current certificate.
            var desistido = new ProcesoPrestacion_MPE
            {
                CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(null),
                CODPRESTACIONECONOMICA = codPrestacion,
                CODPROCESOPASO = 10,//Paso Desistido
                CODESTADOPASO = 5,//Paso finalizado
                CODESTADOPRESTACION = 99,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario

            };

            // Added and saved at once, so when called from ActualizarDesistimiento the insert
            // joins the open transaction.
            _contexto.ProcesoPrestacion_MPE.Add(desistido);
            _contexto.SaveChanges();
        }
        #endregion

        #region "Cesantías"

        /// <summary>
        /// Metodo que permite actualizar el estado del proceso cesantías 
        /// </summary>
        /// <param name="codProcesoPrestacion">Campo clave que identifica el proceso de la prestación cesantías</param>
        public void ActualizarEstadoCes(decimal codProcesoPrestacion, decimal estadoPaso = 0)
        {
            // Se realiza la busqueda del proceso para actualizar sus campos

            ProcesoPrestacion_MPE proceso = _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            // Stamps the modification time and user and sets the step state to 2, then saves
            // straight away.
            proceso.FECHAMODIFICACION = DateTime.Now;
            proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            proceso.CODESTADOPASO = 2;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Process steps of a benefit, newest key first, read through _contexto.
        /// </summary>
        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacion(decimal codprestacioneconomica)
        {
            var query = _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codprestacioneconomica)
         .OrderByDescending(x => x.CODPROCESOPRESTACION)
         .ToList();
            return query;
        }

        /// <summary>
        /// Same query as SeleccionarProcesoPrestacion but over the context passed in, for callers
        /// working with their own context.
        /// </summary>
        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacionCES(decimal codprestacioneconomica, BDContextoPrestacionesEconomicas contexto)
        {
            var query = contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codprestacioneconomica)
            .OrderByDescending(x => x.CODPROCESOPRESTACION)
            .ToList();
            return query;
        }

        /// <summary>
        /// Writes the desistance fields onto the stored benefit and moves it to state 99.
        /// </summary>
        public void ActuailzarDesistimientoCes(PrestacionEconomica_MPE request, string usuarioDesiste)
        {
            // Loads the tracked copy of the benefit, so only the fields assigned below are changed
            // when SaveChanges runs.
            PrestacionEconomica_MPE blClase = Seleccionar(request.CODPRESTACIONECONOMICA, null);
            blClase.CODMOTIVODESISTIMIENTO = request.CODMOTIVODESISTIMIENTO;
            blClase.OBSDESISTIMIENTO = request.OBSDESISTIMIENTO;
            blClase.CODESTADOPRESTACION = 99;
            blClase.FECHAESTADO = DateTime.Now;
            // A null, empty or whitespace user falls back to the user of the current certificate.
            blClase.USUARIODESISTE = (string.IsNullOrWhiteSpace(usuarioDesiste)) ? Motor.Certificado.Usuario : usuarioDesiste;
            blClase.FECHADESISTE = DateTime.Now;
            _contexto.SaveChanges();
        }
        #endregion

        #region Muisca
        /// <summary>
        /// Lists the garnishments of the affiliate found by document type and number, with the
        /// court name taken from TERCEROS_TFM.
        /// </summary>
        public List<InformacionEmbargo> CargarEmbargos(decimal codTipoDocumento, string numDocumento)
        {
            var lista = new List<object>();
            // A null document number is sent as an empty string.
            string sql = $@"SELECT
                E.FECHAEMBARGO,
                T.TERCERO,
                E.PROCESO NUMEROOFICIO,
                E.CODCONEXION
                FROM EMBARGO_TFM E
                INNER JOIN AFILIADO_TFM AF ON AF.CODAFILIADO = E.CODAFILIADO
                INNER JOIN TERCEROS_TFM T ON T.CODTERCERO = E.CODJUZGADO
                WHERE AF.CODTIPODOCUMENTO = {codTipoDocumento}
                AND AF.NUMERODOCUMENTO = {Motor.CrearParamEF(lista, numDocumento ?? string.Empty)}";
            List<InformacionEmbargo> listadatos = _contexto.Database.SqlQuery<InformacionEmbargo>(sql, lista.ToArray()).ToList();
            return listadatos;
        }

        /// <summary>
        /// Lists the periodic novelties of the affiliate found by document type and number, with
        /// the factor name as the concept.
        /// </summary>
        public List<InformacionNovedades> CargarNovedades(decimal codTipoDocumento, string numDocumento)
        {
            var lista = new List<object>();
            // The novelty key is returned as SECUENCIA and the factor code as CODCONCEPTO, to
            // match the InformacionNovedades fields.
            string sql = $@"SELECT
                NP.CODNOVPERIODICA SECUENCIA
                , NP.CODFACTOR CODCONCEPTO
                , F.FACTOR CONCEPTO
                , NP.VALOR
                , NP.FECHAINICIAL
                , NP.FECHAFINAL
                , NP.ESTADO
                , NP.CODCONEXION
                FROM NOVPERIODICA_TFM NP
                INNER JOIN AFILIADO_TFM AF ON AF.CODAFILIADO = NP.CODAFILIADO
                INNER JOIN FACTOR_TFM F ON F.CODFACTOR = NP.CODFACTOR
                WHERE AF.CODTIPODOCUMENTO = {codTipoDocumento}
                AND AF.NUMERODOCUMENTO = {Motor.CrearParamEF(lista, numDocumento ?? string.Empty)}";
            List<InformacionNovedades> listadatos = _contexto.Database.SqlQuery<InformacionNovedades>(sql, lista.ToArray()).ToList();
            return listadatos;
        }
        #endregion

        /// <summary>
        /// Obtiene el usuario correspondiente para asignar la prestación económica
        /// </summary>
        /// <param name="objeto">Objeto al que se le aplica el permiso especificado</param>
        /// <param name="permiso">Permiso que se le aplica al objeto</param>
        /// <param name="estadosValidos">Estados de la prestación que se válida para cargar el usuario que puede asignar</param>
        /// <param name="campoUsuario">Campo de prestación de la persona que a la que se le va asignar el siguiente paso</param>
        /// <returns></returns>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario)
        {
            // campoUsuario is written into the SQL as a column of PRESTACIONECONOMICA_TPE, so the
            // method returns null unless it is non-empty and made only of letters, digits and
            // underscores.
            if (string.IsNullOrEmpty(campoUsuario) || !campoUsuario.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                return null;

            // Picks the active user with the fewest benefits. Candidates are users whose role
            // grants permiso on objeto (objeto compared in upper case). Each is counted by how
            // many benefits name them in campoUsuario while in one of estadosValidos, and the LEFT
            // JOIN gives users with no match a count of 0. With counts A=3 and B=0, B comes first.
            // The order among tied users is not set.
            string sql = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PE.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.Sql.Upper(Motor.Sql.Cadena(objeto))}
                        AND AO.PERMISO = {Motor.Sql.Cadena(permiso)}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESTACIONECONOMICA_TPE PE
                    ON PE.{campoUsuario} = RU.USUARIO
                    AND PE.CODESTADOPRESTACION IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // Returns null when no active user holds the permission.
            var usuario = _contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
            return usuario;
        }
    }
}

/*
 * Reads and writes the data used to validate a certification: the person's identity, work
 * situation, grade record, work and salary histories, bonds, fund affiliation, severance payments
 * and advances. Each instance opens four database contexts from one Motor. Lookup methods query
 * the PP and certification contexts through LINQ, while the date and history methods build raw SQL
 * strings whose values are bound through a per-query parameter list filled by Motor.CrearParamEF
 * and CrearParamsIN. Most bond queries keep only the vacation-method codes read from the
 * CODMETVACVINLISTA setting, so that setting decides which bonds count. The salary history joins
 * an SQL fragment configured per entity with variable and periodic-novelty rows valid at a
 * caller-supplied cut-off date, and three helper methods derive candidate dates from bonds and
 * liquidations.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Data.Entity;
using Newtonsoft.Json;
using EvbeLio.CL.Modelo;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using ValidacionEmpleado_MPP = FendaNo.Modelo.PE.ValidacionEmpleado_MVPP;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Uses the Motor held by BaseBD for every configuration read, SQL helper and parameter
    /// creation in the raw queries below.
    /// </summary>
    public class ValidacionInformacionBD : BaseBD
    {
        /// <summary>
        /// Objeto personalizado de PPContexto
        /// </summary>
        PPContexto _contextoExterna;

        /// <summary>
        /// Es el objeto personalizado de BDContextoCertificacion
        /// </summary>
        BDContextoCertificacion _contexto;

        /// <summary>
        /// Es el objeto personalizado de BDContextoPrestacionesEconomicas
        /// </summary>
        BDContextoPrestacionesEconomicas _contextoPE;

        /// <summary>
        /// Es el objeto personalizado de PrestacionExternaContexto
        /// </summary>
        PrestacionExternaContexto _contextoPEExterna;

        //lista de tipo regular y real
        private List<decimal> TIPOREGLISTA = new List<decimal>() { 1, 2 };

        /// <summary>
        /// Constructor parametrizado
        /// </summary>
        /// <param name="MotorBD"></param>
        public ValidacionInformacionBD(Motor MotorBD) : base(MotorBD)
        {
            // All four contexts are built from the same Motor that is passed to the base
            // constructor. Each method uses whichever context maps the tables it reads.
            this._contexto = new BDContextoCertificacion(MotorBD);
            this._contextoExterna = new PPContexto(MotorBD);

            this._contextoPEExterna = new PrestacionExternaContexto(MotorBD);
            this._contextoPE = new BDContextoPrestacionesEconomicas(MotorBD);
        }

        /// <summary>
        /// Libera objetos no administrados
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The certification and PP contexts are disposed only on explicit disposal, but their
            // references are cleared in both cases. The base class is released last.
            if (disposing)
            {
                this._contexto.Dispose();
                this._contextoExterna.Dispose();
            }
            this._contexto = null;
            this._contextoExterna = null;

            base.Dispose(disposing);
        }

        #region Seccion Empleado

        /// <summary>
        /// Selecciona los datos de la persona para validar en la certificacion
        /// </summary>
        /// <param name="codCertificacion">Codigo de la certificación</param>
        /// <returns>Objeto del tipo CertificacionEmpleado_MPP</returns>
        public CertificacionEmpleado_MPP SeleccionarEmpleado(decimal codCertificacion)
        {
            // Takes the first row for the certification, or returns null when none exists.
            // ActualizarDatosEmpleado writes to the same table under the same key.
            CertificacionEmpleado_MPP empleado = _contexto.CertificacionEmpleado_MPP.Where(x => x.CODCERTIFICACION == codCertificacion).FirstOrDefault();

            return empleado;
        }

        public CertificacionEmpleado_MPP SeleccionarEmpleadoXCodigo(decimal codEmpleado)
        {
            // The decimal is compared by its string form, and that form keeps the decimal's scale:
            // 123m gives "123", but 123.0m gives "123.0", which would not match a stored "123".
            // Returns null when no document matches.
            CertificacionEmpleado_MPP empleado = _contexto.CertificacionEmpleado_MPP.Where(x => x.NUMERODOCUMENTO == codEmpleado.ToString()).FirstOrDefault();

            return empleado;
        }

        /// <summary>
        /// Seleccion de la informacion de situacion laboral del empleado
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado para la certificación</param>
        /// <returns>Objeto del tipo SituacionLaboral_MPP</returns>
        public SituacionLaboral_MPP ObtenerSituacionLaboralEmpleado(decimal codEmpleado)
        {
            // Returns null when the employee has no work-situation row.
            SituacionLaboral_MPP oSituacionLaboraEmpleado = _contextoExterna.SituacionLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
            return oSituacionLaboraEmpleado;
        }
        #endregion

        #region Seccion Servidor
        /// <summary>
        /// Cargar la informacion del escalafon del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public InformacionEscalafon CargarInformacionEscalafon(decimal codEmpleado)
        {
            // The setting is a comma-separated list of codes. Every item must parse as a decimal
            // or decimal.Parse throws before the query runs. A value of "2,5", for example,
            // becomes [2, 5], and the list is then used in Contains, which matches the IN filter
            // of the raw queries.
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2").Split(',').Select(decimal.Parse).ToList();
            // Keeps bond details that have a start date, a TIPOREG in TIPOREGLISTA and a
            // configured vacation method, then takes the detail with the latest FECHAINILIQ. The
            // acting grade (GRADOENCARGO) wins over GRADO when it is present. FECHAINI.Value
            // cannot fail because nulls are filtered out first. Returns null when no detail
            // qualifies.
            InformacionEscalafon oInformacionEscalafon = _contextoExterna.Vinculacion_MPP
                .Join(_contextoExterna.VinculacionDet_MPP, V => V.NUMVINCULACION, VD => VD.NUMVINCULACION, (V, VD) => new { V, VD })
                .Where(x => x.VD.CODEMPLEADO == codEmpleado
                            && x.VD.FECHAINI != null
                            && TIPOREGLISTA.Contains((decimal)x.VD.TIPOREG)
                            && metodosVacaciones.Contains((decimal)x.V.CODVACACIONESMETODO))
                .OrderByDescending(y => y.VD.FECHAINILIQ)
                .Select(x => new InformacionEscalafon()
                {
                    Grado = x.VD.GRADOENCARGO ?? x.VD.GRADO,
                    FechaEfectosFiscales = x.VD.FECHAINI.Value,
                    NumeroActoAdministrativo = x.VD.NUMEROACTOADMINISTRATIVO,
                    FechaActoAdministrativo = x.VD.FECHAACTOADMINISTRATIVO,
                    Basico = x.VD.BASICO
                }).FirstOrDefault();
            return oInformacionEscalafon;
        }

        /// <summary>
        /// Obtener la fecha hasta la cual se calcula la historia salarial del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public DateTime? HistoriaSalarialFechaHasta(decimal codEmpleado)
        {
            // Each bond counts as its RETIROFECHA when the retirement is confirmed ('S') and as
            // the current time otherwise, and MAX then picks the largest value. One open bond
            // therefore yields roughly now, unless a confirmed retirement lies later. With no
            // matching bond, MAX returns NULL and the method returns null. Parameters are appended
            // to the list in the order the interpolated placeholders are evaluated, left to right.
            List<object> parametros = new List<object>();
            //codigo de la fecha de corte
            var fechaCorte = DateTime.Now;
            //codigo de los metodos para vacaciones
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2");
            //Consulta de los datos de certificacion
            string consulta = $@"SELECT MAX(CASE
                WHEN RETIROFECHA IS NOT NULL AND RETIROCONFIRMADO = 'S' THEN RETIROFECHA
                ELSE {Motor.CrearParamEF(parametros, fechaCorte)} END) FECHA
                FROM VINCULACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})";

            // Runs on the certification context even though VINCULACION_TPP is a PP table. The raw
            // SQL does not depend on the context's entity mappings.
            DateTime? hasta = _contexto.Database.SqlQuery<DateTime?>(consulta, parametros.ToArray()).FirstOrDefault();
            return hasta;
        }

        /// <summary>
        /// Realiza la busqueda de la historia laboral del empleado
        /// </summary>
        /// <param name="motor">Objdcto del tipo motor</param>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="codEntidad">Codigo de la entidad</param>
        /// <returns></returns>
        public List<HistoriaLaboral_MPP> CargarHistoriaLaboral(Motor motor, decimal codEmpleado, decimal codEntidad)
        {
            try
            {
                // A private context is opened from the motor argument and disposed when the query
                // ends. The setting, the SQL helpers and the parameter creation still use this
                // instance's Motor property.
                using (BDContextoCertificacion contextoExterna = new BDContextoCertificacion(motor))
                {
                    // The UNION has three branches. The first gives one row per bond detail with a
                    // start date, taken from VINCULACIONDET_VIPP. The second gives one synthetic
                    // 'Retiro' row per confirmed retirement, which takes its salary from the
                    // bond's latest detail (MAX FECHAINI). The third gives one 'Vinculacion' row
                    // per bond, dated by FECHAINGRESOEMPRESA, which uses the latest detail whose
                    // scheme passes the ALIASNUMERO_FRH check against '1'. ESNOVEDADRETIRO is 'S'
                    // only on retirement rows, ESNOVEDADVINCULACION is 'S' on both synthetic
                    // kinds, and CODNOVEDAD and CODHISTORIALABORAL are 0 on the synthetic rows.
                    // UNION also drops identical rows. Every branch restricts bonds to states 1
                    // and 2 and to the configured vacation methods, so each branch adds its own IN
                    // parameters.
                    List<object> parametros = new List<object>();
                    //codigo de los metodos para vacaciones
                    var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2");
                    //Consulta de los datos de certificacion
                    string consulta = $@"
                        SELECT
                        {Motor.Sql.ConvNumber("0")} CODHISTORIALABORAL
                        , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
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
                        , VD.CODEMPLEADO
                        , 'N' ESNOVEDADVINCULACION
                        , VD.CODVINCULACIONNOVEDAD CODNOVEDAD
                        , VD.CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        FROM VINCULACIONDET_VIPP VD
                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                        WHERE V.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND V.CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                        AND VD.FECHAINI IS NOT NULL 
                        UNION
                        SELECT 
                        {Motor.Sql.ConvNumber("0")} CODHISTORIALABORAL
                        , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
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
                        , V.CODEMPLEADO
                        , 'S' ESNOVEDADVINCULACION
                        , {Motor.Sql.ConvNumber("0")} CODNOVEDAD
                        , V.RETIROCODACTOADMINISTRATIVO CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        FROM VINCULACION_TPP V
                        INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                        LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.RETIROCODACTOADMINISTRATIVO
                        WHERE V.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                        AND V.RETIROFECHA IS NOT NULL AND V.RETIROCONFIRMADO IS NOT NULL AND V.RETIROCONFIRMADO = 'S'
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND V.CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                        AND VD.FECHAINI IS NOT NULL 
                        AND VD.FECHAINI = (
                            SELECT MAX(VD2.FECHAINI)
                            FROM VINCULACIONDET_TPP VD2
                            WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                            AND VD2.TIPOREG IN (1, 2)
                            AND VD2.FECHAINI IS NOT NULL
                        )
                        UNION
                        SELECT 
                        {Motor.Sql.ConvNumber("0")} CODHISTORIALABORAL
                        , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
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
                        , V.CODEMPLEADO
                        , 'S' ESNOVEDADVINCULACION
                        , {Motor.Sql.ConvNumber("0")} CODNOVEDAD
                        , V.NOMBRAMIENTOCODACTOADMIN CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        FROM VINCULACION_TPP V
                        INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                        LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.NOMBRAMIENTOCODACTOADMIN
                        WHERE V.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND V.CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                        AND VD.FECHAINI IS NOT NULL 
                        AND {Motor.Sql.Owner()}ALIASNUMERO_FRH('IXDEDOR_DESQU', {Motor.Sql.ConvChar("VD.CODESQUEMA")}) = '1'
                        AND VD.FECHAINI = (
                            SELECT MAX(VD2.FECHAINI)
                            FROM VINCULACIONDET_TPP VD2
                            WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                            AND VD2.TIPOREG IN (1, 2)
                            AND VD2.FECHAINI IS NOT NULL
                            AND {Motor.Sql.Owner()}ALIASNUMERO_FRH('IXDEDOR_DESQU', {Motor.Sql.ConvChar("VD2.CODESQUEMA")}) = '1' 
                        )
                        ORDER BY FECHAINI";


                    // The columns are mapped onto HistoriaLaboral_MPP by name, so the aliases in
                    // the SQL must match its property names. Rows arrive ordered by FECHAINI.
                    List<HistoriaLaboral_MPP> oListHistoriaLaboral = contextoExterna.Database.SqlQuery<HistoriaLaboral_MPP>(consulta, parametros.ToArray()).ToList();
                    return oListHistoriaLaboral;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message starts with the
                // certificate entity, the employee and the entity code. The original message is
                // kept as text.
                throw new Exception($"Params: {motor.Certificado.Entidad}-{codEmpleado}-{codEntidad}. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Actualizar los datos de la validacion del empleado
        /// </summary>
        /// <param name="empleado"></param>
        /// <param name="codCertificacion"></param>
        public void ActualizarDatosEmpleado(ValidacionEmpleado_MPP empleado, decimal codCertificacion)
        {
            // Works as an insert-or-update keyed by the certification code, so each certification
            // holds at most one employee row through this method.
            CertificacionEmpleado_MPP oEmpleado = _contexto.CertificacionEmpleado_MPP
                .Where(x => x.CODCERTIFICACION == codCertificacion).FirstOrDefault();

            // No row yet exists for this certification, so a new one is built from the validated
            // data. The model's NUMDOCUMENTO fills NUMERODOCUMENTO.
            if (oEmpleado == null)
            {
                var registro = new CertificacionEmpleado_MPP()
                {
                    CODCERTIFICACION = codCertificacion,
                    CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = empleado.NUMDOCUMENTO,
                    NOMBRES = empleado.NOMBRES,
                    APELLIDOS = empleado.APELLIDOS,
                    TIPODOCUMENTO = empleado.TIPODOCUMENTO,
                    EMAIL = empleado.EMAIL,
                    MOVIL = empleado.MOVIL,
                    FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                };
                // Add only registers the row with the context; nothing is written until the
                // SaveChanges below.
                _contexto.CertificacionEmpleado_MPP.Add(registro);
            }
            else
            {
                // The tracked entity is changed in place, and the same eight fields are copied as
                // in the insert branch. A field added to one branch must also be added to the
                // other.
                oEmpleado.CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO;
                oEmpleado.NUMERODOCUMENTO = empleado.NUMDOCUMENTO;
                oEmpleado.NOMBRES = empleado.NOMBRES;
                oEmpleado.APELLIDOS = empleado.APELLIDOS;
                oEmpleado.TIPODOCUMENTO = empleado.TIPODOCUMENTO;
                oEmpleado.EMAIL = empleado.EMAIL;
                oEmpleado.MOVIL = empleado.MOVIL;
                oEmpleado.FECHANACIMIENTO = empleado.FECHANACIMIENTO;
            }
            // A single SaveChanges saves either the insert or the update.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Cargar la historia salarial
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codEntidad"></param>
        /// <param name="fechaDesde"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public List<HistoriaSalarial_MPP> CargarHistoriaSalarial(decimal codEmpleado, decimal codEntidad, DateTime fechaDesde, DateTime fechaCorte)
        {
            //obtener la consulta de historia salarial configurada en formato sql
            string consultaBase = ObtenerConsultaHistoriaSalConfigurada(codEntidad);
            // The first branch wraps the configured query as derived table T and keeps the
            // employee's rows ending on or after fechaDesde. That query must therefore expose
            // every column selected from T. The second branch adds scheme variables ('V') listed
            // under alias PREECOFACVAR, and the third adds periodic novelties ('N') whose concept
            // is listed under PREECOFACNOV. Both keep only details and values in force at
            // fechaCorte. Their CASE gives an end date that already passed the filter, which keeps
            // only ends that are null or on or after fechaCorte, so each row of those branches
            // ends at fechaCorte. The cut-off date is bound as a new parameter at every use, so
            // the list grows with each placeholder.
            List<object> parametros = new List<object>();
            //Consulta de los datos de certificacion
            string consulta = $@"SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , T.CODEMPLEADO
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
                    , T.NUMVINCULACION
                    , T.FECHAINI
                    , T.FECHAFIN
                    , T.GRADO
                    , T.CODCONCEPTO
                    , T.CONCEPTO
                    , T.VALOR
                    , T.BASICO
                    , T.TIPOCONCEPTO
                    , T.TIPO
                    FROM ({consultaBase}) T
                    WHERE T.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                    AND T.FECHAFIN >= {Motor.CrearParamEF(parametros, fechaDesde)}
                    UNION
                    SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , VD.CODEMPLEADO
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
                    , VD.NUMVINCULACION
                    , VE.FECHAINI
                    , CASE WHEN VE.FECHAFIN IS NOT NULL AND VE.FECHAFIN <= {Motor.CrearParamEF(parametros, fechaCorte)} THEN VE.FECHAFIN ELSE {Motor.CrearParamEF(parametros, fechaCorte)} END FECHAFIN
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
                    WHERE VD.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI IS NOT NULL 
                    AND VD.FECHAINI <= {Motor.CrearParamEF(parametros, fechaCorte)}
                    AND (VD.FECHAFIN >= {Motor.CrearParamEF(parametros, fechaCorte)} OR VD.FECHAFIN IS NULL)                 
                    AND (VE.CODESQUEMA = VD.CODESQUEMA OR VE.CODESQUEMA IS NULL)
                    AND VE.FECHAINI <= {Motor.CrearParamEF(parametros, fechaCorte)}
                    AND (VE.FECHAFIN >= {Motor.CrearParamEF(parametros, fechaCorte)} OR VE.FECHAFIN IS NULL)
                    UNION
                    SELECT
                    {Motor.Sql.ConvNumber("0")} CODHISTORIASALARIAL
                    , VD.CODEMPLEADO
                    , {Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad))} CODENTIDAD
                    , VD.NUMVINCULACION
                    , NP.FECHAINI
                    , CASE WHEN NP.FECHAFIN IS NOT NULL AND NP.FECHAFIN <= {Motor.CrearParamEF(parametros, fechaCorte)} THEN NP.FECHAFIN ELSE {Motor.CrearParamEF(parametros, fechaCorte)} END FECHAFIN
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
                    WHERE VD.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI IS NOT NULL
                    AND VD.FECHAINI <= {Motor.CrearParamEF(parametros, fechaCorte)}
                    AND (VD.FECHAFIN >= {Motor.CrearParamEF(parametros, fechaCorte)} OR VD.FECHAFIN IS NULL)
                    AND NP.FECHAINI <= {Motor.CrearParamEF(parametros, fechaCorte)}
                    AND (NP.FECHAFIN >= {Motor.CrearParamEF(parametros, fechaCorte)} OR NP.FECHAFIN IS NULL)
                    ORDER BY FECHAFIN, CODCONCEPTO";

            // The result is ordered by end date and then by concept code. CODHISTORIASALARIAL is 0
            // on every row because no stored key is selected.
            List<HistoriaSalarial_MPP> oListHistoriaSalarial = _contexto.Database.SqlQuery<HistoriaSalarial_MPP>(consulta, parametros.ToArray()).ToList();
            return oListHistoriaSalarial;
        }

        /// <summary>
        /// Obtener la consulta para la historia salarial configurada para esta entidad
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <returns></returns>
        private string ObtenerConsultaHistoriaSalConfigurada(decimal codEntidad)
        {
            // Falls back to the default configuration when the entity has none of its own. The
            // exception below fires only when no default exists either.
            HistoriaSalConfiguracion_MPP historia = SeleccionarHistoriaSalConfiguracion(codEntidad);
            // Stops here rather than running CargarHistoriaSalarial with an empty derived table.
            if (historia == null) throw new ApplicationException("No fue posible cargar la configuración para generar la consulta de historia salarial. Consulte con su proveedor");
            // The five stored fragments are joined with single spaces. A null fragment adds
            // nothing, because string concatenation treats null as empty.
            string consulta = historia.CAMPOSELECT + " " + historia.CAMPOFROM + " " + historia.CAMPOWHERE + " " + historia.CAMPOGROUPBY + " " + historia.CAMPOORDERBY;
            // PARAMETROS is optional. When present, it must be a JSON object whose values are all
            // strings, or deserialization throws.
            if (!string.IsNullOrWhiteSpace(historia.PARAMETROS))
            {
                // Each key names a token of the form @p<key>@. For example, {"1":"5"} turns every
                // "@p1@" in the fragments into "5".
                Dictionary<string, string> params1 = JsonConvert.DeserializeObject<Dictionary<string, string>>(historia.PARAMETROS);
                foreach (var param in params1)
                {
                    // The replacement is textual, so each value becomes part of the SQL itself
                    // rather than a bound parameter.
                    consulta = consulta.Replace($"@p{param.Key}@", param.Value);
                }
            }
            return consulta;
        }

        /// <summary>
        /// Crea un parametro por cada codigo de la lista separada por comas, unidos para usar en IN
        /// </summary>
        private string CrearParamsIN(List<object> parametros, string metodos)
        {
            // Creates one bound parameter per comma-separated code, appended in list order, and
            // joins the placeholders with ", " for use inside IN (...). For example, "2,5" adds
            // two parameters and yields two placeholders. A non-numeric item makes decimal.Parse
            // throw.
            return string.Join(", ", metodos.Split(',').Select(m => Motor.CrearParamEF(parametros, decimal.Parse(m))));
        }

        /// <summary>
        /// Seleccionar configuracion para historia salarial para una entidad
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <returns></returns>
        public HistoriaSalConfiguracion_MPP SeleccionarHistoriaSalConfiguracion(decimal codEntidad)
        {
            // Follows the entity's link row to its configuration and takes the first match.
            HistoriaSalConfiguracion_MPP historia = _contexto.HisSalConfigEntidad_MPP.Join(_contexto.HistoriaSalConfiguracion_MPP, con => con.CODHISTORIASALCONFIGURACION, hs => hs.CODHISTORIASALCONFIGURACION, (con, hs) => new { con, hs })
                .Where(x => x.con.CODENTIDAD == codEntidad).Select(x => x.hs).FirstOrDefault();
            // If the entity has no link row, the configuration flagged ESCONSULTAPORDEFECTO = "S"
            // is used. The method returns null when neither exists.
            if(historia == null) historia = _contexto.HistoriaSalConfiguracion_MPP.Where(x => x.ESCONSULTAPORDEFECTO == "S").FirstOrDefault();
            return historia;
        }

        /// <summary>
        /// Obtener la fecha minima de la cual se calculan datos para historia salarial
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codConcepto"></param>
        /// <returns></returns>
        public DateTime? HistoriaSalarialFechaMinima(decimal codEmpleado, string codConcepto)
        {
            // Finds the earliest liquidation date of the concept with ESTADO 'H' on any of the
            // employee's bonds that use the configured vacation methods.
            List<object> parametros = new List<object>();
            //codigo de los metodos para vacaciones
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2");
            //Consulta de los datos de certificacion
            string consulta = $@"SELECT MIN(L.FECHA) FECHA
                FROM LIQUIDACION_TCL L
                INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND V.CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                AND L.CODCONCEPTO = {Motor.CrearParamEF(parametros, codConcepto)}
                AND L.ESTADO = 'H'";

            // MIN over no rows gives NULL, so the method returns null when the concept was never
            // liquidated in that state.
            DateTime? hasta = _contexto.Database.SqlQuery<DateTime?>(consulta, parametros.ToArray()).FirstOrDefault();
            return hasta;
        }

        /// <summary>
        /// Obtener la fecha de corte de la liquidacion que se calcula para peticiones de liquidacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codConcepto"></param>
        /// <returns></returns>
        public DateTime HistoriaSalarialFechaCorte(decimal codEmpleado, string codConcepto)
        {
            // Finds the cut-off date in up to three steps. If no bond in state 1 exists and a
            // confirmed retirement does, its latest RETIROFECHA is returned. Otherwise the latest
            // 'H' liquidation date of the concept is used, and if there is none, the current time.
            List<object> parametros = new List<object>();
            //codigo de los metodos para vacaciones
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2");
            //Consulta de vinculaciones activas del empleado
            string consulta = $@"SELECT 1 FROM VINCULACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                AND CODVINCULACIONESTADO = {Motor.CrearParamEF(parametros, 1m)}";

            // SELECT 1 is read as int?, so FirstOrDefault gives null when the employee has no bond
            // in state 1.
            int? vinculacionActiva = _contexto.Database.SqlQuery<int?>(consulta, parametros.ToArray()).FirstOrDefault();
            // An employee who still has an active bond skips the retirement check and goes
            // straight to the liquidation date.
            if (!vinculacionActiva.HasValue)
            {
                // A new list is needed for each query, because each SqlQuery call receives only
                // the parameters its own SQL text refers to.
                parametros = new List<object>();
                //Consulta de la fecha de retiro
                consulta = $@"SELECT MAX(RETIROFECHA) FECHA
                FROM VINCULACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND RETIROFECHA IS NOT NULL
                AND CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                AND RETIROCONFIRMADO = 'S'";

                // MAX gives NULL when there is no confirmed retirement. In that case the method
                // falls through to the liquidation date instead of returning.
                DateTime? hasta = _contexto.Database.SqlQuery<DateTime?>(consulta, parametros.ToArray()).FirstOrDefault();
                // Example: an employee with no active bond and two confirmed retirements gets the
                // later retirement date, and the liquidation query is never run.
                if (hasta.HasValue) return hasta.Value;
            }

            // The list is reset again, because earlier queries may have filled it.
            parametros = new List<object>();
            //Consulta de la ultima liquidacion del concepto
            consulta = $@"SELECT MAX(L.FECHA) FECHA
                FROM LIQUIDACION_TCL L
                INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND V.CODVACACIONESMETODO IN ({CrearParamsIN(parametros, metodosVacaciones)})
                AND L.CODCONCEPTO = {Motor.CrearParamEF(parametros, codConcepto)}
                AND L.ESTADO = 'H'";

            // Same filter as HistoriaSalarialFechaMinima, but it takes the latest date instead of
            // the earliest.
            DateTime? date = _contexto.Database.SqlQuery<DateTime?>(consulta, parametros.ToArray()).FirstOrDefault();
            // With no active bond, no confirmed retirement and no liquidation, the cut-off date is
            // the current time.
            return date ?? DateTime.Now;
        }

        /// <summary>
        /// Seleccionar las vinculaciones del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<Vinculacion_MPP> SeleccionarVinculacionEmpleado(decimal codEmpleado)
        {
            //metodos de vacaciones
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2").Split(',').Select(decimal.Parse).ToList();
            // Keeps the employee's bonds with a configured vacation method, newest possession date
            // first.
            List<Vinculacion_MPP> oListVinculacion = _contextoExterna.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado
            && metodosVacaciones.Contains(x.CODVACACIONESMETODO)).OrderByDescending(x => x.POSESIONFECHA).ToList();
            return oListVinculacion;
        }

        /// <summary>
        /// Selecciona las afiliaciones del empleado
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <returns></returns>
        public AfiliacionFondo_MFM SelecionarAfiliacionfondo(decimal codEmpleado, decimal numVinculacion)
        {
            // Takes the first affiliation for the employee and bond, or returns null when there is
            // none.
            AfiliacionFondo_MFM oFondoAfili = _contextoExterna.AfiliacionFondo_MFM.Where(x => x.CODEMPLEADO == codEmpleado
                     && x.NUMVINCULACION == numVinculacion)
                     .FirstOrDefault();
            return oFondoAfili;
        }

        /// <summary>
        /// Actualiza la cantidad de periodos de las certificaciones
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <param name="cantidadPeriodosValidar"></param>
        public void ActualizarCantidadPeriodosValidar(decimal codCertificacion, decimal cantidadPeriodosValidar)
        {
            // Changes only CANTIDADPERIODOSVALIDAR.
            Certificacion_MPP oCertificacion = _contexto.Certificacion_MPP.Where(x => x.CODCERTIFICACION == codCertificacion).FirstOrDefault();
            // An unknown certification code is ignored silently: nothing is saved and no exception
            // is thrown.
            if (oCertificacion != null)
            {
                oCertificacion.CANTIDADPERIODOSVALIDAR = cantidadPeriodosValidar;
                _contexto.SaveChanges();
            }
        }

        #endregion

        /// <summary>
        /// Obtiene una lista de los conceptos para liquidar cesantias
        /// </summary>
        /// <param name="codColeccion"></param>
        /// <returns></returns>
        public List<string> LeerColeccionConcepto(string codColeccion)
        {
            // Both codes are upper-cased before the comparison, so the collection code matches
            // regardless of case. An unknown code returns an empty list.
            var listRetorno = _contexto.ColeccionConcepto_MCL.Join(_contexto.Coleccion_MH,
                cc => cc.CODCOLECCION,
                c => c.CODCOLECCION,
                (cc, c) => new { cc, c })
                .Where(h => h.c.CODCOLECCION.ToUpper() == codColeccion.ToUpper())
                .Select(h => h.cc.CODCONCEPTO).ToList();

            return listRetorno;
        }

        /// <summary>
        /// Selecciona los pagos de cesantias externas
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<PagoCesantia_MCL> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
        {
            // The external payment rows are converted to PagoCesantia_MCL, so callers get the same
            // type as SeleccionarPagosCesantias.
            List<PagoCesantiaExt_MCL> listPagoExt = _contextoExterna.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            // MapearPP.PagoCesantiaMap performs the conversion into PagoCesantia_MCL.
            return MapearPP.PagoCesantiaMap(listPagoExt);
        }

        /// <summary>
        /// Selecciona los pagos de cesantias
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            // Returns every payment row for the employee, unordered and unfiltered by date.
            List<PagoCesantia_MCL> listPagoExt = _contextoExterna.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            return listPagoExt;
        }

        /// <summary>
        /// Selecciona la prestacion de acuerdo a filtro
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion</param>
        /// <returns></returns>
        public PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            // Takes the first information row for the benefit, or returns null when there is none.
            PrestacionInformacion_MPE prestacion = _contextoExterna.PrestacionInformacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
            return prestacion;
        }

        /// <summary>
        /// Selecciona los pagos de cesantias del FNA
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <param name="numeroDocumento"></param>
        /// <returns></returns>
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            // Payments are matched by the document type and number, not by employee code. Both are
            // decimals here.
            List<FNA_MCL> listPagoExt = _contextoExterna.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
            return listPagoExt;
        }

        /// <summary>
        /// Obtiene una lista de conceptos
        /// </summary>
        /// <returns></returns>
        public List<ConceptoTpeModel> FiltrarConceptos(string codColeccion)
        {
            // Uses the same case-insensitive collection match as LeerColeccionConcepto, but joins
            // the concept table and returns each concept's code, name and type, sorted by name.
            var query = _contexto.ColeccionConcepto_MCL.Join(
                _contexto.Concepto_MCL,
                cc => cc.CODCONCEPTO,
                lc => lc.CODCONCEPTO,
                (cc, lc) => new { cc, lc })
                .Where(h => h.cc.CODCOLECCION.ToUpper() == codColeccion.ToUpper())
                .OrderBy(h => h.lc.CONCEPTO)
                .Select(h => new ConceptoTpeModel
                { CodConcepto = h.lc.CODCONCEPTO, Concepto = h.lc.CONCEPTO, TipoConcepto = h.lc.TIPOCONCEPTO }).ToList();

            return query;
        }
    

        /// <summary>
        /// Anticipos pagados (estado 44) de la información propia, con los tipos de prestación y trámite dados
        /// </summary>
        public List<FendaNo.Modelo.PE.Anticipo> SeleccionarAnticipos(decimal codEmpleado, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            // Reads from the economic-benefits context. An empty type or procedure list matches
            // nothing, so the result is then empty.
            var lista = (from pe in _contextoPE.PrestacionEconomica_MPE
                         join tp in _contextoPE.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m
                         && codTipoPrestacionLista.Contains(pe.CODTIPOPRESTACION) && codTipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select new { pe, tp.TIPOPRESTACION }).ToList();
            // The query is materialized first, and each benefit and its type name are then wrapped
            // into Anticipo objects in memory.
            return lista.Select(x => new FendaNo.Modelo.PE.Anticipo { PrestacionEconomica_MPE = x.pe, TIPOPRESTACION = x.TIPOPRESTACION }).ToList();
        }

        /// <summary>
        /// Anticipos pagados de la información externa: los lee EvbeLio.PE.BD.ValidacionInformacionBD
        /// </summary>
        public List<FendaNo.Modelo.PE.Anticipo> SeleccionarAnticiposExternos(decimal codEmpleado, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            // The EvbeLio.PE.BD instance is created with this object's Motor for each call and is
            // disposed when the call returns.
            using (var validacionInformacionBD = new EvbeLio.PE.BD.ValidacionInformacionBD(Motor))
            {
                // The arguments are passed through unchanged, so the same list rules apply on that
                // side.
                return validacionInformacionBD.SeleccionarAnticiposExternos(codEmpleado, codTipoPrestacionLista, codTipoTramiteLista);
            }
        }

        /// <summary>
        /// Indica si la certificación tiene cargados todos los documentos obligatorios (ESOBLIGATORIO = "S")
        /// </summary>
        public bool ValidarDocumentosObligatorios(decimal codCertificacion)
        {
            // The document reader is opened with the same Motor and disposed after one call.
            using (var certificacionDocumentoBD = new CertificacionDocumentoBD(Motor))
            {
                // Returns false as soon as one mandatory document has Existe equal to 0. A
                // certification with no documents, or with no mandatory ones, returns true.
                return !certificacionDocumentoBD.CargarDocumentos(codCertificacion).Any(x => x.EsObligatorio == "S" && x.Existe == 0);
            }
        }
    }
}

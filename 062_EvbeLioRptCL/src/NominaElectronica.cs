/*
 * Builds a semicolon-separated flat file of electronic payroll data for one month. Ejecutar reads
 * the period and filters from the request XML stored by Inicializar, writes a header line, then
 * runs the query from ObtenerConsultaPrincipal twice: once to count rows and once to turn each row
 * into a line. Period-wide lookups loaded on the first row (vacations, licences, hour percentages)
 * are matched to each row by vinculación number, and per-row helpers add incapacities, vacation
 * days and deduction percentages. Each line takes the next consecutive number, and the last one is
 * saved to its setting afterwards.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through Inicializar and Ejecutar. The Motor handed to the base
    /// constructor is the one every method here uses to open connections, read settings, build SQL
    /// fragments and run queries, so all lookups go to the same database as the main query.
    /// </summary>
    public class NominaElectronica : BaseBD, IArchivosPLanos
    {
        #region Fields

        /// <summary>
        /// Owns the output file. Ejecutar registers the generation with it, sends the header and
        /// then every data line through EscribirLinea, finishes the file and finally stores it as
        /// CSV under the request code; the same instance also rewrites special characters when
        /// bCterEspeciales is set.
        /// </summary>
        private readonly HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection used only for the main query in Ejecutar. It is assigned by the using
        /// statement there and closed again in the finally block if it is still open; every lookup
        /// helper below creates and opens a connection of its own instead of sharing this one.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Reports request status under CodPeticion. Inicializar replaces the instance built in the
        /// constructor before it marks the request as starting, and Ejecutar uses it for progress,
        /// completion and error states.
        /// </summary>
        private PeticionBD bdPeticion;
        private readonly UtilHG Funcion;

        /// <summary>
        /// Request XML stored by Inicializar. ResultadoParametro parses the whole document again on
        /// every call, so this must hold a valid document with a PeticionReporte element before
        /// Ejecutar runs, or the first parameter read throws.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request code used for every status change and as the key under which the finished file
        /// is stored.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each data line is passed through ReemplazarCaracteresEspeciales just before
        /// it is written; the header line never goes through that step.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the same
        /// flag governs how the file is started and how it is stored.
        /// </summary>
        private bool bArchivoBase;
        private readonly UtilRptBD Util;

        #endregion Fields

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public NominaElectronica(Motor MotorBD) : base(MotorBD)
        {
            // Every helper object is built on the same Motor; bdPeticion is created again in
            // Inicializar, so status calls made before that use this first instance.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #region Public Methods

        /// <summary>
        /// Delegates to the parameterless Ejecutar. Inicializar must have run first, so that the
        /// request XML, the request code and both flags are in place when generation starts.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation in one call. Any exception that escapes the inner handlers
        /// lands in the outer catch, which puts the request in the Error state with the full
        /// exception text; in that case the consecutive setting is not updated and the file is
        /// neither finished nor stored.
        /// </summary>
        public void Ejecutar()
        {
            // These two codes identify the generation when it is registered with
            // inicializarGeneracionArchivo at the start of the run.
            const String sCodReporte = "NominaElectronica";
            const String sCodReporteTipo = "LIQUIDACION_TCL";
            // fila counts every row read in the second pass, including rows later left out by the
            // retirement check, and serves only the progress messages sent every 500 rows.
            decimal fila = 0;
            StringBuilder sb;
            // Every field, empty or not, ends with this separator, so a value's position in a data
            // line must match its name's position in the header; only the final Email field of
            // each line is written without a trailing separator.
            const string separator = ";";
            try
            {
                // The connection is opened before the generation is registered. The lookup helpers
                // called inside the loop open their own connections, so this one only serves the
                // two executions of the main query.
                using (cnBD = Motor.CrearConnection())
                {
                    sb = new StringBuilder();
                    cnBD.Open();

                    // adiciona la generacion a la cola de hg
                    prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodReporteTipo, bArchivoBase);

                    //Parametros para Generaciones
                    var periodoAnio = ResultadoParametro(0).ToString();
                    // Together with the year read just above, parameters are taken by position: 0
                    // year, 1 month, 2 procedencia group, 3 payroll type, 4 issue date, 5 TRM, 6
                    // scheme group. A position missing from the XML makes ResultadoParametro
                    // throw, which ends the run in the Error state before the header is written.
                    var periodoMes = ResultadoParametro(1).ToString();
                    string procedencia = ResultadoParametro(2).ToString();
                    string tipoNomina = ResultadoParametro(3).ToString();
                    var fecEmision = ResultadoParametro(4).ToString();
                    var valorTRM = ResultadoParametro(5).ToString();
                    var estqNomGrupo = ResultadoParametro(6).ToString();

                    // Company code from setting 6315, default "1". It is bound to the Empresa
                    // parameter of the main query and passed on to the vacation day count for
                    // multi-company setups.
                    var codEmpresa = Motor.LeerConfiguracion(6315, "1"); //Codigo de Empresa

                    //Variables de Fecha
                    DateTime fechaEmision = DateTime.Now;
                    // Int32.Parse accepts "3" and "03" alike, while a non-numeric year or month
                    // throws and ends the run. The period end is the first day of the next month
                    // minus one day. Example: year 2024 and month 2 give 2024-02-01 to 2024-02-29.
                    var fecIniPeriodo = new DateTime(Int32.Parse(periodoAnio), Int32.Parse(periodoMes), 1);
                    var fecFinPeriodo = fecIniPeriodo.AddMonths(1).AddDays(-1);

                    //Varibles temporales
                    var bListadosObtenidos = false;
                    // These tables start empty and are replaced on the first data row. When a load
                    // fails, the empty table stays in place, with no columns and no primary key,
                    // for the whole run.
                    var dtVacaciones = new DataTable();
                    var dtVacacionesSpl = new DataTable();
                    var dtListaValor = new DataTable();
                    // Each overtime percentage stays 0 unless ObtenerValoresPorcentajeHoras finds
                    // a row for that kind of hour.
                    int porcentajeHED = 0, porcentajeHEN = 0, porcentajeHRN = 0, porcentajeHEDDF = 0, porcentajeHRDDF = 0, porcentajeHENDF = 0, porcentajeHRNDF = 0;

                    var dtLicMP = new DataTable();
                    var dtLicR = new DataTable();
                    var dtLicNR = new DataTable();
                    var dtLicHuelga = new DataTable();

                    //Empieza

                    //Leer configuraciones previas (ini)
                    string sPorSPel = Motor.LeerConfiguracion(6330, "0.005");
                    // Settings 6320, 6321, 6331 and 6332 are pasted inside SQL IN lists here and
                    // in ObtenerIncapacidades, so they must hold comma-separated codes written the
                    // way the database expects them.
                    string sAlias_TipoIncap = Motor.LeerConfiguracion(6320, "");
                    string sAlias_TipoSubIncap = Motor.LeerConfiguracion(6321, "");
                    string sAlias_TipoSubIncapProf = Motor.LeerConfiguracion(6331, "");
                    string sAlias_TipoSubIncapLaboral = Motor.LeerConfiguracion(6332, "");
                    // Each of these receives the NE_TIPO_INCAP alias output for one incapacity
                    // subtype list. ObtenerIncapacidades maps each absence subtype through the
                    // same alias, and that shared mapping is what lets the incapacity block sort
                    // absence rows into the three kinds.
                    string sAlias_CodTipoSubAusencia_Incap = "";
                    string sAlias_CodTipoSubAusencia_IncapProf = "";
                    string sAlias_CodTipoSubAusencia_IncapLaboral = "";

                    // Payroll type "2" keeps its consecutive in setting 9103; any other value uses
                    // 6384. The same setting code is written back by ActualizarConfiguracion at
                    // the end of a successful run.
                    var codConfigConseNumLiq = (tipoNomina == "2" ? 9103 : 6384);
                    // An empty setting produces the text "in ()", and a failed query or a result
                    // that is not a string also raises an exception here. Every such case leaves
                    // the code empty, so no absence row is sorted into that kind later on.
                    try
                    { sAlias_CodTipoSubAusencia_Incap = (string)Motor.LeerEscalar("Select CODSALIDA From ALIASNUMERODET_TH Where CODALIASNUMERO = 'NE_TIPO_INCAP' And CODENTRADA in (" + sAlias_TipoSubIncap + ") ", ""); }
                    catch (Exception) { sAlias_CodTipoSubAusencia_Incap = ""; }

                    try
                    { sAlias_CodTipoSubAusencia_IncapProf = (string)Motor.LeerEscalar("Select CODSALIDA From ALIASNUMERODET_TH Where CODALIASNUMERO = 'NE_TIPO_INCAP' And CODENTRADA in (" + sAlias_TipoSubIncapProf + ") ", ""); }
                    catch (Exception) { sAlias_CodTipoSubAusencia_IncapProf = ""; }

                    try
                    { sAlias_CodTipoSubAusencia_IncapLaboral = (string)Motor.LeerEscalar("Select CODSALIDA From ALIASNUMERODET_TH Where CODALIASNUMERO = 'NE_TIPO_INCAP' And CODENTRADA in (" + sAlias_TipoSubIncapLaboral + ") ", ""); }
                    catch (Exception) { sAlias_CodTipoSubAusencia_IncapLaboral = ""; }

                    // Setting 6333 is passed as the CodSituacionLaboral IN list for the second
                    // source of non-paid licence dates; when it is empty,
                    // ObtenerVinculacionLicenciaNR returns an empty table and only the first
                    // source is used.
                    var sCoddeb_VaciSP = Motor.LeerConfiguracion(6333, "");
                    // Payroll process states accepted by the main query and by
                    // ObtenerCantidadDias, pasted into an SQL IN list; the default value is
                    // already quoted.
                    var sFormatos = Motor.LeerConfiguracion(6334, "'B','H'");
                    // Setting 6336, default "0", is written as text into the TRM position of each
                    // line, next to the TRM request parameter.
                    var sValorTRM = Motor.LeerConfiguracion(6336, "0");
                    // Setting 117 decides how vacation dates are written. It is a different
                    // setting from esMultiEmpresa, which comes from principal setting 100 and
                    // decides the joins of the main query and the vacation branch.
                    var sEsMultiEmpresa = Motor.LeerConfiguracion(117, "0");
                    // Compared with each row's CodSituacionLaboral in the multi-company vacation
                    // branch; a row whose labour situation equals this value gets no vacation
                    // dates or day count.
                    var grupoEmpresa = Motor.LeerConfiguracionPrincipal(26, "");

                    // A setting that is not a whole number makes Int64.Parse throw and ends the
                    // run before the header is written. For payroll type "1", AsignarConsecutivoNI
                    // may replace the value with one derived from documents already generated for
                    // the same period.
                    long consecutivo = Int64.Parse(Motor.LeerConfiguracion(codConfigConseNumLiq, "0"));
                    consecutivo = (tipoNomina == "1" ? AsignarConsecutivoNI(periodoAnio + periodoMes, consecutivo) : consecutivo);

                    // Wraps a bare list in quotes for the IN clause. Example: B,H becomes 'B','H'
                    // after the outer quotes and the comma replacement. A value that already holds
                    // any quote is used unchanged.
                    if (!sFormatos.Contains("'"))
                    {
                        sFormatos = "'" + sFormatos + "'";
                        sFormatos = sFormatos.Replace(",", "','");
                    }

                    //Leer configuraciones previas (fin)

                    sb.Append("Periodo" + separator + "FechaIngreso" + separator + "FechaRetiro" +
                        separator + "FechaLiquidacionIni" + separator + "FechaLiquidacionFin" + separator + "TiempoLaborado" +
                        separator + "FechaGen" + separator + "NumeroSecuenciaXML" + separator + "CodigoTrabajador" + separator + "Prefijo" + separator + "Consecutivo" + separator + "Numero" +
						separator + "LugarGeneracionXML" + separator + "Pais" + separator + "DepartamentoEstado" + separator + "MunicipioCiudad" + separator + "Idioma"
						+ separator + "InformacionGeneral" + separator + "FechaGen" + separator + "HoraGen" + separator + "PeriodoNomina" + separator + "TipoMoneda" + separator + "TRM" + separator + "Notas"
                        + separator + "Empleador" + separator + "RazonSocial" + separator + "PrimerApellido" + separator + "SegundoApellido" + separator + "PrimerNombre" + separator + "OtrosNombres" + separator + "NIT" + separator + "DV"
                        + separator + "Pais" + separator + "DepartamentoEstado" + separator + "MunicipioCiudad" + separator + "Direccion"
                        + separator + "Trabajador" + separator + "TipoTrabajador" + separator + "SubTipoTrabajador" + separator + "AltoRiegoPension" + separator + "TipoDocumento" + separator + "NumeroDocumento" + separator + "PrimerApellido" + separator + "SegundoApellido"
                        + separator + "PrimerNombre" + separator + "OtrosNombres" + separator + "LugarTrabajoPais" + separator + "LugarTrabajoDepartamentoEstado" + separator + "LugarTrabajoMunicipioCiudad" + separator + "LugarTrabajoDireccion"
                        + separator + "SalarioIntegral" + separator + "TipoContrato" + separator + "Sueldo" + separator + "CodigoTrabajador"
                        + separator + "Pago" + separator + "Forma" + separator + "Metodo" + separator + "Banco" + separator + "TipoCuenta" + separator + "NumeroCuenta"
                        + separator + "FechasPagos" + separator + "FechaPago"
                        + separator + "Devengados" + separator + "Basico" + separator + "DiasTrabajados" + separator + "SueldoTrabajado" + separator + "Transporte"  + separator + "AuxilioTransporte"  + separator + "ViaticoManuAlojS"
                        + separator + "ViaticoManuAlojNS" + separator + "HEDs" + separator + "HED" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HENs" + separator + "HEN" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HRNs" + separator + "HRN" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HEDDFs" + separator + "HEDDF" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HRDDFs" + separator + "HRDDF" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HENDFs" + separator + "HENDF" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "HRNDFs" + separator + "HRNDF" + separator + "HoraInicio" + separator + "HoraFin" + separator + "Cantidad" + separator + "Porcentaje" + separator + "Pago"
                        + separator + "Vacaciones" + separator + "VacacionesComunes" + separator + "FechaInicio" + separator + "FechaFin" + separator + "Cantidad" + separator + "Pago"
                        + separator + "Vacaciones_Compensadas" + separator + "Cantidad" + separator + "Pago"
                        + separator + "Primas" + separator + "Cantidad" + separator + "Pago" + separator + "PagoNS"
                        + separator + "Cesantias" + separator + "Pago" + separator + "Porcentaje" + separator + "Pago_intereses"
                        + separator + "Incapacidades" + separator + "FechaInicio" + separator + "Fechafin" + separator + "Cantidad" + separator + "Tipo" + separator + "Pago"
                        + separator + "Licencias" + separator + "Licencias_MP" + separator + "Fechainicio" + separator + "Fechafin" + separator + "Cantidad" + separator + "Pago"
                        + separator + "LicenciaR" + separator + "FechaInicio" + separator + "Fechafin" + separator + "Cantidad" + separator + "Pago"
                        + separator + "LicenciaNR" + separator + "FechaInicio" + separator + "Fechafin" + separator + "Cantidad"
                        + separator + "Bonificaciones" + separator + "BonificacionS" + separator + "BonificacionNS" + separator + "Auxilios" + separator + "Auxilio" + separator + "Auxilios" + separator + "AuxilioNS"
                        + separator + "HuelgasLegales" + separator + "HuelgaLegal" + separator + "FechaInicio" + separator + "Fechafin" + separator + "Cantidad"
                        + separator + "OtrosConceptos" + separator + "OtroConceptos" + separator + "DescripcionConcepto" + separator + "ConceptoS" + separator + "ConceptoN"  
                        + separator + "DescripcionConcepto1" + separator + "ConceptoS1" + separator + "ConceptoN1"
                        + separator + "DescripcionConcepto2" + separator + "ConceptoS2" + separator + "ConceptoN2"
                        + separator + "DescripcionConcepto3" + separator + "ConceptoS3" + separator + "ConceptoN3"
                        + separator + "DescripcionConcepto4" + separator + "ConceptoS4" + separator + "ConceptoN4"
                        + separator + "DescripcionConcept5" + separator + "ConceptoS5" + separator + "ConceptoN5"
                        + separator + "DescripcionConcepto6" + separator + "ConceptoS6" + separator + "ConceptoN6"
                        + separator + "DescripcionConcepto7" + separator + "ConceptoS7" + separator + "ConceptoN7"
                        + separator + "DescripcionConcepto8" + separator + "ConceptoS8" + separator + "ConceptoN8"
                        + separator + "DescripcionConcepto9" + separator + "ConceptoS9" + separator + "ConceptoN9"
                        + separator + "DescripcionConcepto10" + separator + "ConceptoS10" + separator + "ConceptoN10"
                        + separator + "DescripcionConcepto11" + separator + "ConceptoS11" + separator + "ConceptoN11"
                        + separator + "DescripcionConcepto12" + separator + "ConceptoS12" + separator + "ConceptoN12"
                        + separator + "Compensaciones" + separator + "Compensacion" + separator + "CompensacionO" + separator + "CompensacionE"
                        + separator + "BonoEPCTVs" + separator + "BonoEPCTV" 
                        + separator + "PagoS" + separator + "PagoNS" + separator + "PagoAlimentacionS" + separator + "PagoAlimentacionN_S"
                        + separator + "Comisiones" + separator + "Comision"
                        + separator + "PagosTerceros" + separator + "PagoTercero"
                        + separator + "Anticipos" + separator + "Anticipo"
						+ separator + "Dotacion" + separator + "ApoyoSost" + separator + "Teletrabajo"
						+ separator + "BonifRetiro"
                        + separator + "Indemnizacion"
						+ separator + "Reintegro"
						+ separator + "Deducciones" + separator + "Salud" + separator + "Porcentaje" + separator + "Deduccion"
                        + separator + "FondoPension" + separator + "Porcentaje" + separator + "Deduccion" + separator + "FondoSP" + separator + "Porcentaje" + separator + "DeduccionSP" + separator + "PorcentajeSub"  + separator + "DeduccionSub"
                        + separator + "Sindicato" + separator + "Sindicato" + separator + "Porcentaje" + separator + "Deduccion"
                        + separator + "Sanciones" + separator + "Sancion" + separator + "SancionPublic" + separator + "SancionPriv"
						+ separator + "Libranzas" + separator + "Libranzas" + separator + "Descripcion" + separator + "Deduccion"
                        + separator + "PagosTerceros" + separator + "PagoTercero"
                        + separator + "Anticipos" + separator + "Anticipo"
                        + separator + "OtrasDeducciones" + separator + "OtraDeduccion"
                        + separator + "PensionVoluntaria"
                        + separator + "RetencionFuente"
                        + separator + "AFC" + separator + "Cooperativa" + separator + "EmbargoFiscal"
                        + separator + "PlanComplementarios" + separator + "Educacion"
                        + separator + "Reintegro"
                        + separator + "Deuda"
                        + separator + "redondeo" + separator + "DevengadosTotal" + separator + "DeduccionesTotal"
                        + separator + "ComprobanteTotal" + separator + "Email"
                         );

                    // Writes the header as the first line of the file. Group titles such as
                    // Devengados or HEDs correspond to empty fields in every data line, so adding,
                    // moving or removing a header name requires the same change to the appends
                    // below.
                    prcHerramientas.EscribirLinea(sb);

                    //Realizar consulta a la BD (ini)
                    var esMultiEmpresa = Motor.LeerConfiguracionPrincipal(100, "N");

                    // The same command, with the same parameters and values, is executed twice
                    // below: once to count rows and once to write them.
                    using (IDbCommand db = Motor.CrearCommand(cnBD))
                    {
                        // The query text has to be built before any value is assigned, because
                        // ObtenerConsultaPrincipal is where the parameters are created on this
                        // command.
                        db.CommandText = ObtenerConsultaPrincipal(db, esMultiEmpresa, sFormatos);

                        // LIKE pattern on CODNOMINA. Example: year 2024 and month 03 give 202403%,
                        // matching every payroll code that starts with that text; a month passed
                        // as 3 would give 20243% instead.
                        Motor.ValorParam(db, "Periodo", periodoAnio + periodoMes + "%");
                        Motor.ValorParam(db, "EsquemaGrupo", estqNomGrupo);
						Motor.ValorParam(db, "Empresa", codEmpresa);
                        Motor.ValorParam(db, "GrupoProcedencia", procedencia);
                        

                        var totalRegistros = 0;
                       

                        String EmpleadoAntes = "";
                        // First pass only counts the rows, so the second pass can tell when it has
                        // reached the last one.
                        using (IDataReader dr = db.ExecuteReader())
                        {
                            totalRegistros = 0;
                            while (dr.Read())
                            {   
                                totalRegistros++;
                            }
                        }

                        // conBucle counts lines written in the second pass; ValorDiferencia keeps
                        // an amount from the latest VN or RJ line, which the final-line branch
                        // uses.
                        var conBucle = 0;
                        decimal ValorDiferencia = 0;
                        using (IDataReader dr = db.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Despite its name, this holds the concept class of the current
                                // row, read before the retirement filter can skip it.
                                EmpleadoAntes = dr.GetString(dr.GetOrdinal("CLASECONCEPTO"));
                                if (conBucle > totalRegistros) { continue; }

                                var nCampos = dr.FieldCount;

                                // Period-wide lookups are loaded on the first row only, so a query
                                // with no rows triggers none of them. Each load swallows its own
                                // exception, leaving the empty table created above.
                                if (!bListadosObtenidos)
                                {
                                    //Cargar vacaciones docentes y de epseadores
                                    try
                                    {
                                        dtVacaciones = ObtenerDatosVacacionesTomadas(fecIniPeriodo, fecFinPeriodo);
                                        // Column 0 is NumVinculacion, so each result row can find
                                        // its vacation row with Rows.Find and its vinculación
                                        // number.
                                        dtVacaciones.PrimaryKey = new[] { dtVacaciones.Columns[0] };
                                    }
                                    catch (Exception ex) { var error = ex.Message; }
                                    //Cargar vacaciones docentes y de epseadores compensadas
                                    try
                                    {
                                        // Uses the same key as the taken vacations; a row found
                                        // here later takes priority over the taken-vacation data.
                                        dtVacacionesSpl = ObtenerDatosVacacionesAplazadas(fecIniPeriodo, fecFinPeriodo);
                                        dtVacacionesSpl.PrimaryKey = new[] { dtVacacionesSpl.Columns[0] };
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    //Cargar datos cngf
                                    try
                                    {
                                        // Only row 0 of this table is read later, in the vacation
                                        // branch for schemes that belong to the group.
                                        dtListaValor = ObtenerDatosListaValor(fecIniPeriodo);
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    //Cargar valores porcentajes de horas
                                    try
                                    {
                                        // Loaded once for the run; a failed query leaves all seven
                                        // percentages at 0, which is still written when hours and
                                        // payment are positive.
                                        ObtenerValoresPorcentajeHoras(out porcentajeHED, out porcentajeHEN, out porcentajeHRN, out porcentajeHEDDF, out porcentajeHRDDF, out porcentajeHENDF, out porcentajeHRNDF);
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    //Variables temporales Ausencias por licencias
                                    try
                                    {
                                        // The end passed is the day after the period, because
                                        // these queries keep absences whose start is strictly
                                        // before it. Example: for March the bound is April 1, so a
                                        // licence starting March 31 is kept. With empty settings
                                        // an empty table comes back, Columns[0] throws, and the
                                        // primary key stays unset.
                                        dtLicMP = ObtenerLicenciasMP(fecIniPeriodo, fecFinPeriodo.AddDays(1));
                                        DataColumn[] primaryKeyColumns = new DataColumn[1];
                                        primaryKeyColumns[0] = dtLicMP.Columns[0];
                                        dtLicMP.PrimaryKey = primaryKeyColumns;
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    try
                                    {
                                        // Same loading pattern and day-after bound as the MP
                                        // licences, for paid licences.
                                        dtLicR = ObtenerLicenciaR(fecIniPeriodo, fecFinPeriodo.AddDays(1));
                                        DataColumn[] primaryKeyColumns = new DataColumn[1];
                                        primaryKeyColumns[0] = dtLicR.Columns[0];
                                        dtLicR.PrimaryKey = primaryKeyColumns;
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    try
                                    {
                                        // Non-paid licences loaded here are only the first of two
                                        // date sources; the second is queried per row further
                                        // down.
                                        dtLicNR = ObtenerLicenciaNR(fecIniPeriodo, fecFinPeriodo.AddDays(1));
                                        DataColumn[] primaryKeyColumns = new DataColumn[1];
                                        primaryKeyColumns[0] = dtLicNR.Columns[0];
                                        dtLicNR.PrimaryKey = primaryKeyColumns;
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    try
                                    {
                                        // Strike absences follow the same pattern; their dates
                                        // fill the HuelgasLegales group.
                                        dtLicHuelga = ObtenerLicenciaHuelga(fecIniPeriodo, fecFinPeriodo.AddDays(1));
                                        DataColumn[] primaryKeyColumns = new DataColumn[1];
                                        primaryKeyColumns[0] = dtLicHuelga.Columns[0];
                                        dtLicHuelga.PrimaryKey = primaryKeyColumns;
                                    }
                                    catch (Exception ex) { var error = ex.Message; }

                                    // Marks the lookups as loaded, so later rows reuse these
                                    // tables instead of querying again.
                                    bListadosObtenidos = true;
                                }

                                #region Trabajador y Vinculacion -----------------------------------------------

                                fila++;
                                // Status is updated on the first row and then on every 500th, e.g.
                                // rows 1, 500 and 1000.
                                if (fila == 1 || fila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila.ToString());

                                // The builder that held the header is cleared and reused for each
                                // line.
                                sb.Clear();

                                // Both dates stay null when their text cannot be parsed, which
                                // includes the empty text the query returns for a worker without a
                                // confirmed retirement.
                                DateTime? fechaRetiro = null, fechaRetiroLiq = null;
                                //Consecutivo
                                int contConsecutivo = 0;

                                try
                                {
                                    // Oracle returns the date text with the day first, so the
                                    // first two parts are swapped before parsing. Example:
                                    // 05/03/2024 is rebuilt as 3/5/2024. Other providers parse the
                                    // text as returned.
                                    if (Motor.Certificado.TipoBD.ToString().ToLower() == "oracle")
                                    {
                                        var fecTemp = dr["FechaRetiro"].ToString().Split('/');
                                        fechaRetiro = Convert.ToDateTime(int.Parse(fecTemp[1]) + "/" + int.Parse(fecTemp[0]) + "/" + int.Parse(fecTemp[2]));
                                        fecTemp = dr["FechaRetiroLiq"].ToString().Split('/');
                                        fechaRetiroLiq = Convert.ToDateTime(int.Parse(fecTemp[1]) + "/" + int.Parse(fecTemp[0]) + "/" + int.Parse(fecTemp[2]));
                                    }
                                    else
                                    {
                                        fechaRetiro = Convert.ToDateTime(dr["FechaRetiro"].ToString());
                                        fechaRetiroLiq = Convert.ToDateTime(dr["FechaRetiroLiq"].ToString());
                                    }

                                    //Si el trabajador tiene fecha de retiro:
                                    if (fechaRetiro.Value.Year != 1900)
                                    {

                                        //Si la fecha del retiro es menor a la fecha inicial de la liquidación, entonces no se incluye al archivo.
                                        if (fechaRetiro.Value < new DateTime(fecIniPeriodo.Year, fecIniPeriodo.Month, 1))
                                        {
                                            // A worker who retired before the period starts is
                                            // left out: no line is written, no consecutive number
                                            // is used and conBucle is not increased.
                                            continue;
                                        }

                                        //Si la fecha de retiro de la liquidación no está entre la fecha inicial y la fecha final del período,
                                        //se limpia la fecha de retiro para no enviarla.
                                        if (!(fechaRetiroLiq >= new DateTime(fecIniPeriodo.Year, fecIniPeriodo.Month, 1) && fechaRetiroLiq <= fecFinPeriodo))
                                        {
                                            // Year 1900 serves as the no-retirement mark, so this
                                            // blanks the FechaRetiro field and makes
                                            // TiempoLaborado run to the period end. Example:
                                            // retired June 30 with the liquidation retirement July
                                            // 2, generating June: the date is cleared.
                                            fechaRetiro = new DateTime(1900, 1, 1);
                                        }

                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // contConsecutivo is set to 0 just above, so every row reaching
                                // this point takes the next number. Example: a stored value of 120
                                // gives 121 to the first line and 122 to the second.
                                if (contConsecutivo == 0)
                                {
                                    consecutivo++;
                                }

                                // Periodo is the year and month parameters joined as text, e.g.
                                // 2024 and 03 give 202403.
                                sb.Append(periodoAnio + periodoMes + separator);

                                //Fecha Ingreso
                                try
                                {
                                    // FechaIngreso is reformatted as yyyy-MM-dd; when it cannot be
                                    // parsed the first day of the period is written in its place.
                                    sb.Append((Convert.ToDateTime(dr["FechaIngreso"].ToString())).ToString("yyyy-MM-dd") + separator);
                                }
                                catch (Exception ex)
                                {
                                    sb.Append(fecIniPeriodo.ToString("yyyy-MM-dd") + separator);
                                }

                                //Fecha Retiro
                                try
                                {
                                    //FECHA
                                    DateTime dt = Convert.ToDateTime(fechaRetiro.ToString());
                                    // A null date fails to parse and goes to the catch, which
                                    // writes an empty field; year 1900 also gives an empty field.
                                    // A date in the period's month is written, as is one before
                                    // the period start, while a later month leaves the field
                                    // empty.
                                    if (dt.Year == 1900)
                                        sb.Append(separator);
                                    else if (dt.Year == fecIniPeriodo.Year && dt.Month == fecIniPeriodo.Month)
                                        sb.Append(dt.ToString("yyyy-MM-dd") + separator);
                                    else if (dt < fecIniPeriodo)
                                        sb.Append(dt.ToString("yyyy-MM-dd") + separator);
                                    else
                                        sb.Append(separator);
                                }
                                catch (Exception ex)
                                {
                                    sb.Append(separator);
                                }

                                //Fecha Liquidacion Inicial
                                sb.Append(fecIniPeriodo.ToString("yyyy-MM-dd") + separator);
                                //Fecha Liquidacion Final
                                sb.Append(fecFinPeriodo.ToString("yyyy-MM-dd") + separator);

                                // TiempoLaborado is the Fecha.DiferenciaDias count from
                                // FechaIngreso to the retirement date when that date lies after
                                // ingreso and no later than the period end, otherwise to the
                                // period end. A null retirement goes straight to the period end,
                                // and any failure, such as an unparsable ingreso, writes 0.
                                try
                                {
                                    int diferencia = 0;
                                    if (String.IsNullOrWhiteSpace(fechaRetiro.ToString()))
                                        diferencia = Fecha.DiferenciaDias(Convert.ToDateTime(dr["FechaIngreso"]), fecFinPeriodo);
                                    else
                                    {
                                        try
                                        {
                                            if (Convert.ToDateTime(fechaRetiro.ToString()) > Convert.ToDateTime(dr["FechaIngreso"]) && Convert.ToDateTime(fechaRetiro.ToString()) <= fecFinPeriodo)
                                                diferencia = Fecha.DiferenciaDias(Convert.ToDateTime(dr["FechaIngreso"]), Convert.ToDateTime(fechaRetiro.ToString()));
                                            else
                                                diferencia = Fecha.DiferenciaDias(Convert.ToDateTime(dr["FechaIngreso"]), fecFinPeriodo);
                                        }
                                        catch (Exception ex)
                                        {
                                            diferencia = Fecha.DiferenciaDias(Convert.ToDateTime(dr["FechaIngreso"]), fecFinPeriodo);
                                        }

                                    }

                                    sb.Append(diferencia.ToString() + separator);
                                }
                                catch (Exception ex)
                                {
                                    sb.Append("0" + separator);
                                }

                                //Fecha Generación
                                sb.Append(fechaEmision.ToString("yyyy-MM-dd") + separator);
                                //No. Secuencia XML
                                sb.Append(separator);


                                //--------------------------------------
                                //Trabajador
                                //--------------------------------------
                                sb.Append(dr["CodigoTrabajador"].ToString() + separator); //Codigo

                                //--------------------------------------
                                //Vinculacion
                                //--------------------------------------
                                sb.Append(dr["Prefijo"].ToString() + separator);
                                // Consecutivo alone and then after the prefix fill the Consecutivo
                                // and Numero fields. Example: prefix NE and number 121 give 121
                                // and NE121.
                                sb.Append(consecutivo.ToString() + separator);
                                sb.Append(dr["Prefijo"].ToString() + consecutivo.ToString() + separator);
                                sb.Append(separator); //Lugar Generación XML
                                sb.Append(dr["PaisXML"].ToString() + separator);
                                sb.Append(dr["DepartamentoEstadoXML"].ToString() + separator);
                                sb.Append(dr["MunicipioCiudadXML"].ToString() + separator);
                                sb.Append(dr["Idioma"].ToString() + separator);
                                sb.Append(separator);
                                sb.Append(fechaEmision.ToString("yyyy-MM-dd") + separator);
                                // Both FechaGen and HoraGen come from the single DateTime.Now
                                // taken before the query, so every line carries the same stamp;
                                // the time includes the machine's UTC offset, e.g. 14:05:09-05:00.
                                sb.Append(fechaEmision.ToString("HH:mm:sszzz") + separator);
                                sb.Append(dr["PeriodoNomina"].ToString() + separator);
                                sb.Append(dr["TipoMoneda"].ToString() + separator);
                                // Setting 6336 is written first and the TRM request parameter
                                // right after it, both as plain text.
                                sb.Append(sValorTRM + separator);
                                sb.Append(valorTRM + separator);
                                sb.Append(separator);

                                sb.Append(dr["RazonSocial"].ToString() + separator);
                                sb.Append(separator); //Primer Apellido Empleador
                                sb.Append(separator); //Segundo Apellido Empleador
                                sb.Append(separator); //Primer Nombre Empleador
                                sb.Append(separator); //Otros Nombres Empleador
                                sb.Append(dr["NIT"].ToString() + separator);
                                sb.Append(dr["DV"].ToString() + separator);
                                sb.Append(dr["PaisEmpre"].ToString() + separator);
                                sb.Append(dr["DepartamentoEstadoEmpre"].ToString() + separator);
                                sb.Append(dr["MunicipioCiudadEmpre"].ToString() + separator);
                                sb.Append(dr["Direccion"].ToString() + separator);

                                sb.Append(separator); //Trabajador

                                //--------------------------------------
                                //Informacion Adicional
                                //--------------------------------------
                                sb.Append(dr["TipoTrabajador"].ToString() + separator);
                                sb.Append(dr["SubTipoTrabajador"].ToString() + separator);
                                sb.Append(dr["AltoRiegoPension"].ToString() + separator);

                                sb.Append(dr["TipoDocumento"].ToString() + separator);
                                sb.Append(dr["NumeroDocumento"].ToString() + separator);
                                sb.Append(dr["PrimerApellido"].ToString() + separator);
                                sb.Append(dr["SegundoApellido"].ToString() + separator);
                                sb.Append(dr["PrimerNombre"].ToString() + separator);
                                sb.Append(dr["OtrosNombres"].ToString() + separator);
                                sb.Append(dr["LugarTrabajoPais"].ToString() + separator);
                                sb.Append(dr["LugarTrabajoDepartamentoEstado"].ToString() + separator);
                                sb.Append(dr["LugarTrabajoMunicipioCiudad"].ToString() + separator);
                                sb.Append(dr["LugarTrabajoDireccion"].ToString() + separator);

                                sb.Append(dr["SalarioIntegral"].ToString() + separator);

                                sb.Append(dr["TipoContrato"].ToString() + separator);
                                // A null sueldo becomes 0, and the amount is written rounded to a
                                // whole number, e.g. 1234.56 becomes 1235; the same format applies
                                // to every amount below.
                                var sSueldo = dr["Sueldo"] != DBNull.Value ? Convert.ToDecimal(dr["Sueldo"]) : 0;
                                sb.Append(String.Format("{0:0}", sSueldo) + separator);

                                //---------------------------------------
                                //Pago
                                //---------------------------------------
                                sb.Append(dr["CodigoTrabajador"].ToString() + separator); //Código
                                // Empty field for the Pago group title; the following Forma field
                                // is always written as 1, whatever the row holds.
                                sb.Append(separator);

                                //Forma de pago
                                sb.Append("1" + separator);
                                sb.Append(dr["Metodo"].ToString() + separator);
                                sb.Append(dr["Banco"].ToString() + separator);
                                sb.Append(dr["TipoCuenta"].ToString() + separator);
                                sb.Append(dr["NumeroCuenta"].ToString() + separator);
                                sb.Append(separator);
                                // The issue date parameter is reformatted as yyyy-MM-dd when it
                                // parses; otherwise its text is written unchanged. A date-type
                                // parameter that failed in ResultadoParametro arrives as
                                // DateTime.MinValue and comes out as 0001-01-01.
                                try
                                {
                                    sb.Append(Convert.ToDateTime(fecEmision).ToString("yyyy-MM-dd") + separator);
                                }
                                catch (Exception ex)
                                {
                                    sb.Append(fecEmision + separator);
                                }

                                sb.Append(separator);
                                //---------------------------------------
                                //Devengados
                                //---------------------------------------
                                sb.Append(separator);
                                int diasTrabajados = 0;
                                // Days worked are the NE_DEV_DIAST sum; Convert.ToInt32 rounds a
                                // fractional sum to the nearest whole number with ties to even.
                                diasTrabajados = dr["DiasTrabajados"] != DBNull.Value ? Convert.ToInt32(dr["DiasTrabajados"]) : 0;
                                sb.Append(diasTrabajados.ToString() + separator);
                                var sSueldoTrabajado = dr["SueldoTrabajado"] != DBNull.Value ? Convert.ToDecimal(dr["SueldoTrabajado"]) : 0;
                                sb.Append(String.Format("{0:0}", sSueldoTrabajado) + separator); //Sueldo Trabajado
                                sb.Append(separator);
                                var sAuxilioTransporte = dr["AuxilioTransporte"] != DBNull.Value ? Convert.ToDecimal(dr["AuxilioTransporte"]) : 0;
                                sb.Append(String.Format("{0:0}", sAuxilioTransporte) + separator); //Auxilio Transporte
                                var sViaticoManuAlojS = dr["ViaticoManuAlojS"] != DBNull.Value ? Convert.ToDecimal(dr["ViaticoManuAlojS"]) : 0;
                                sb.Append(String.Format("{0:0}", sViaticoManuAlojS) + separator);
                                var sViaticoManuAlojNS = dr["ViaticoManuAlojNS"] != DBNull.Value ? Convert.ToDecimal(dr["ViaticoManuAlojNS"]) : 0;
                                sb.Append(String.Format("{0:0}", sViaticoManuAlojNS) + separator);

                                //---------------------------------------
                                //Horas Extras
                                //---------------------------------------
                                sb.Append(separator);
                                // Each hour group writes its group title, item title and empty
                                // HoraInicio and HoraFin fields before quantity, percentage and
                                // payment; the six groups that follow use the same layout.
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                // Hours are rounded up, e.g. 2.25 becomes 3. The unboxing cast
                                // needs the column to arrive as a decimal; any other numeric type
                                // throws and ends the run.
                                var cantHED = dr["Cantidad_HED"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HED"]) : 0;
                                var pagoHED = dr["Pago_HED"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HED"]) : 0;
                                sb.Append(cantHED.ToString() + separator);
                                // The percentage from NE_DEV_HRS_POR is written only when both
                                // hours and payment are positive; otherwise the field stays empty.
                                sb.Append((cantHED > 0 && pagoHED > 0 ? porcentajeHED.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHED) + separator);
                                //---------------------------------------
                                //Horas Extras Nocturnas
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHEN = dr["Cantidad_HEN"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HEN"]) : 0;
                                var pagoHEN = dr["Pago_HEN"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HEN"]) : 0;
                                sb.Append(cantHEN.ToString() + separator);
                                sb.Append((cantHEN > 0 && pagoHEN > 0 ? porcentajeHEN.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHEN) + separator);
                                //---------------------------------------
                                //Horas Recargos nocturnos
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHRN = dr["Cantidad_HRN"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HRN"]) : 0;
                                var pagoHRN = dr["Pago_HRN"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HRN"]) : 0;
                                sb.Append(cantHRN.ToString() + separator);
                                sb.Append((cantHRN > 0 && pagoHRN > 0 ? porcentajeHRN.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHRN) + separator);
                                //---------------------------------------
                                //Horas extras DF
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHEDDF = dr["Cantidad_HEDDF"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HEDDF"]) : 0;
                                var pagoHEDDF = dr["Pago_HEDDF"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HEDDF"]) : 0;
                                sb.Append(cantHEDDF.ToString() + separator);
                                sb.Append((cantHEDDF > 0 && pagoHEDDF > 0 ? porcentajeHEDDF.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHEDDF) + separator);
                                //---------------------------------------
                                //Horas Recargo DF
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHRDDF = dr["Cantidad_HRDDF"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HRDDF"]) : 0;
                                var pagoHRDDF = dr["Pago_HRDDF"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HRDDF"]) : 0;
                                sb.Append(cantHRDDF.ToString() + separator);
                                sb.Append((cantHRDDF > 0 && pagoHRDDF > 0 ? porcentajeHRDDF.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHRDDF) + separator);
                                //---------------------------------------
                                //Horas Extras Nocturna DF
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHENDF = dr["Cantidad_HENDF"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HENDF"]) : 0;
                                var pagoHENDF = dr["Pago_HENDF"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HENDF"]) : 0;
                                sb.Append(cantHENDF.ToString() + separator);
                                sb.Append((cantHENDF > 0 && pagoHENDF > 0 ? porcentajeHENDF.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHENDF) + separator);
                                //---------------------------------------
                                //Horas Recargo Noctuno DF
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                sb.Append(separator);
                                var cantHRNDF = dr["Cantidad_HRNDF"] != DBNull.Value ? (int)Math.Ceiling((decimal)dr["Cantidad_HRNDF"]) : 0;
                                var pagoHRNDF = dr["Pago_HRNDF"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_HRNDF"]) : 0;
                                sb.Append(cantHRNDF.ToString() + separator);
                                sb.Append((cantHRNDF > 0 && pagoHRNDF > 0 ? porcentajeHRNDF.ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", pagoHRNDF) + separator);

                                //---------------------------------------
                                //Vacaciones
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);
                                //Vacaciones Tomadas
                                DataRow drVacante = dtVacaciones.Rows.Find(dr["NUMVINCULACION"].ToString());
                                DataRow drVacAplaz = dtVacacionesSpl.Rows.Find(dr["NUMVINCULACION"].ToString());
                                // Days and payment come from the main query; cantVAC feeds the
                                // scheme-group branch below, while RecorrerVacaciones obtains its
                                // day count through ObtenerCantidadDias.
                                var cantVAC = dr["Cantidad_VAC"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_VAC"]) : 0;
                                var pagoVAC = dr["Pago_VAC"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_VAC"]) : 0;
                                String sVacaciones_FechaInicio = "";
                                String sVacaciones_FechaFin = "";
                                String sVacaciones_Cantidad = "";

                                if (drVacAplaz != null)
                                { }
                                else if (esMultiEmpresa.ToUpper().Equals("N"))
                                {
                                    // Single-company case: the dates come from the taken-vacation
                                    // row clamped to the period, and the day count from a separate
                                    // query over this vinculación.
                                    RecorrerVacaciones(drVacante, fecIniPeriodo, fecFinPeriodo, cantVAC, out sVacaciones_FechaInicio, out sVacaciones_FechaFin, out sVacaciones_Cantidad, esMultiEmpresa, sFormatos, procedencia, dr["NUMVINCULACION"].ToString(), codEmpresa);
                                }
                                else //Es multiempresa
                                {

                                    try
                                    {
                                        // In multi-company mode vacation data is filled only when
                                        // the row's labour situation differs from principal
                                        // setting 26; rows with an equal situation keep empty
                                        // strings.
                                        if (grupoEmpresa != dr["CodSituacionLaboral"].ToString())
                                        {
                                            // The worker's lowest vinculación in state 1 is looked
                                            // up and compared with the current row's vinculación
                                            // before the vacation strings are built.
                                            var vMinSitLab = ObtieneMinimaVinculacionActual(Convert.ToDecimal(dr["CodigoTrabajador"].ToString()));
                                            if (vMinSitLab == Convert.ToDecimal(dr["NUMVINCULACION"].ToString()))
                                                RecorrerVacaciones(drVacante, fecIniPeriodo, fecFinPeriodo, cantVAC, out sVacaciones_FechaInicio, out sVacaciones_FechaFin, out sVacaciones_Cantidad, esMultiEmpresa, sFormatos, procedencia, dr["NUMVINCULACION"].ToString(), codEmpresa);
                                            else
                                            {
                                                var drVacante1 = dtVacaciones.Rows.Find(vMinSitLab.ToString());
                                                RecorrerVacaciones(drVacante, fecIniPeriodo, fecFinPeriodo, cantVAC, out sVacaciones_FechaInicio, out sVacaciones_FechaFin, out sVacaciones_Cantidad, esMultiEmpresa, sFormatos, procedencia, dr["NUMVINCULACION"].ToString(), codEmpresa);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // If CodigoTrabajador or NUMVINCULACION cannot be
                                        // converted to a number, the same situation check is
                                        // applied and the vacation strings are built without the
                                        // lowest-vinculación lookup.
                                        if (grupoEmpresa != dr["CodSituacionLaboral"].ToString())
                                        {
                                            RecorrerVacaciones(drVacante, fecIniPeriodo, fecFinPeriodo, cantVAC, out sVacaciones_FechaInicio, out sVacaciones_FechaFin, out sVacaciones_Cantidad, esMultiEmpresa, sFormatos, procedencia, dr["NUMVINCULACION"].ToString(), codEmpresa);
                                        }
                                    }
                                }

                                //Limpiando datos de vacaciones

                                if (!string.IsNullOrWhiteSpace(sVacaciones_Cantidad))
                                    if (Convert.ToInt32(sVacaciones_Cantidad) == 0)
                                    {
                                        // A day count of 0 clears both dates, so a vacation that
                                        // overlaps the period without liquidated days writes only
                                        // the 0.
                                        sVacaciones_FechaInicio = "";
                                        sVacaciones_FechaFin = "";
                                        
                                    }

                                // A value of "0" for setting 117 writes the strings built above.
                                // Otherwise a row whose scheme is outside the group of
                                // CONFIGURACION_FRH(117) in the query, shown by an empty
                                // CodEsquema, does the same, and the remaining rows take dates
                                // from the NEVacDocentes list.
                                if (sEsMultiEmpresa == "0")
                                {
                                    sb.Append(sVacaciones_FechaInicio + separator);
                                    sb.Append(sVacaciones_FechaFin + separator);
                                    sb.Append(sVacaciones_Cantidad + separator);
                                }
                                else
                                {
                                    var eSquema = dr["CodEsquema"].ToString();
                                    if (eSquema == "")
                                    {
                                        sb.Append(sVacaciones_FechaInicio + separator);
                                        sb.Append(sVacaciones_FechaFin + separator);
                                        sb.Append(sVacaciones_Cantidad + separator);
                                    }
                                    else
                                    {
                                        // Dates for schemes in the group are written only when the
                                        // main query shows vacation days, and the count written is
                                        // cantVAC itself rather than a separate query.
                                        if (cantVAC > 0)
                                        {
                                            bool encontradoPeriodoPG = false;
                                            string sListaValor = "";
                                            // Scans row 0 from its third column and stops at the
                                            // first value whose second slash part is the period
                                            // month. Example: 2024/03/01,2024/03/20 splits into
                                            // 2024, 03, 01,2024, 03, 20; part 03 matches March.
                                            // The list must have a row, since Rows[0] is read
                                            // unconditionally.
                                            for (int y = 2; y < dtListaValor.Columns.Count && !encontradoPeriodoPG; y++)
                                            {
                                                sListaValor = dtListaValor.Rows[0][y].ToString();

                                                var usaPeriodoPG = sListaValor.Split('/');
                                                try
                                                {
                                                    // A value without a second part, or one that is not
                                                    // a number, throws, is caught and the scan continues
                                                    // with the next column.
                                                    if (Convert.ToInt32(usaPeriodoPG[1]) == fecIniPeriodo.Month) { encontradoPeriodoPG = true; }
                                                }
                                                catch (Exception)
                                                { encontradoPeriodoPG = false; }
                                            }

                                            if (encontradoPeriodoPG)
                                            {
                                                // The matched value is split on the comma into start
                                                // and end, which are written as stored, not
                                                // reformatted. Example: 2024/03/01,2024/03/20 writes
                                                // 2024/03/01 and 2024/03/20. A value without a comma
                                                // makes sPerPG[1] throw.
                                                var sPerPG = sListaValor.Split(',');
                                                sb.Append(sPerPG[0] + separator);
                                                sb.Append(sPerPG[1] + separator);

                                                sb.Append(cantVAC + separator);
                                            }
                                            else
                                            { sb.Append((String)null + separator); sb.Append((String)null + separator); sb.Append((String)null + separator); }
                                        }
                                        else
                                        { sb.Append((String)null + separator); sb.Append((String)null + separator); sb.Append((String)null + separator); }
                                    }
                                }

                                // Vacation payment is written in every branch, rounded to a whole
                                // number, even when dates and days are empty.
                                sb.Append(String.Format("{0:0}", pagoVAC) + separator);

                                //Vacaciones Compensadas
                                sb.Append(separator);
                                // Compensated days and payment come straight from the main query;
                                // this group has no date fields.
                                var cantVACC = dr["Cantidad_VACC"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_VACC"]) : 0;
                                sb.Append(cantVACC.ToString() + separator);
                                var sVacacionesC_Pago = dr["Pago_VACC"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_VACC"]) : 0;
                                sb.Append(String.Format("{0:0}", sVacacionesC_Pago) + separator);
                                sb.Append(separator);


                                //---------------------------------------
                                //Primas
                                //---------------------------------------

                                var sPago_PR = dr["Pago_PR"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_PR"]) : 0;
                                // The prima day count is forced to 0 when the payment is 0, so
                                // days never appear without a payment.
                                var cantPR = (sPago_PR == 0 ? 0 : (dr["Cantidad_PR"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_PR"]) : 0));
                                sb.Append(cantPR.ToString() + separator);

                                sb.Append(String.Format("{0:0}", sPago_PR) + separator);
                                var sPagoNS_PR = dr["PagoNS_PR"] != DBNull.Value ? Convert.ToDecimal(dr["PagoNS_PR"]) : 0;
                                sb.Append(String.Format("{0:0}", sPagoNS_PR) + separator);

                                sb.Append(separator);
                                //---------------------------------------
                                //Cesantias e intereses
                                //---------------------------------------
                                var sPago_CESAN = dr["Pago_CESAN"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_CESAN"]) : 0;
                                var ssPago_intereses_CESAN = dr["Pago_intereses_CESAN"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_intereses_CESAN"]) : 0;
                                sb.Append(String.Format("{0:0}", sPago_CESAN) + separator);
                                // The cesantías percentage comes from CONFIGURACION_FRH(6316) in
                                // the query and is written only when the interest amount is
                                // positive.
                                sb.Append((ssPago_intereses_CESAN > 0 ? dr["Porcentaje_CESAN"].ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", ssPago_intereses_CESAN) + separator);

                                //---------------------------------------
                                //Incapacidades
                                //---------------------------------------
                                var dtIncapacidades = new DataTable();

                                sb.Append(separator);

                                // The three kinds, named INCAP, INCAPROF and INCAPLAB in the
                                // query, keep separate day and payment totals; those totals, not
                                // the absence rows, supply the Cantidad and Pago written below.
                                var cantidad_INCAP = dr["Cantidad_INCAP"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_INCAP"]) : 0;
                                var pago_INCAP = dr["Pago_INCAP"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_INCAP"]) : 0;
                                var cantidad_INCAPROF = dr["Cantidad_INCAPROF"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_INCAPROF"]) : 0;
                                var pago_INCAPROF = dr["Pago_INCAPROF"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_INCAPROF"]) : 0;
                                var cantidad_INCAPLAB = dr["Cantidad_INCAPLAB"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_INCAPLAB"]) : 0;
                                var pago_INCAPLAB = dr["Pago_INCAPLAB"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_INCAPLAB"]) : 0;

                                try
                                {
                                    // Absences are queried only when at least one kind has a
                                    // positive payment; otherwise dtIncapacidades stays an empty
                                    // table and five empty fields follow.
                                    if (pago_INCAP > 0 || pago_INCAPROF > 0 || pago_INCAPLAB > 0)
                                    {
                                        dtIncapacidades = ObtenerIncapacidades(fecIniPeriodo, fecFinPeriodo.AddDays(1), dr["NUMVINCULACION"].ToString(), sAlias_TipoIncap, sAlias_TipoSubIncap, sAlias_TipoSubIncapProf, sAlias_TipoSubIncapLaboral);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var error = ex.Message;
                                }

                                // An empty result, including the columnless table returned when
                                // the type or subtype settings are empty, also writes the five
                                // empty fields.
                                if (dtIncapacidades.Rows.Count > 0)
                                {
                                    var strIncapacidades_FechaInicio = "";
                                    var strIncapacidades_FechaFin = "";
                                    var strIncapacidades_Cantidad = "";
                                    var strIncapacidades_TipoIncapacidad = "";
                                    var strIncapacidades_PagoIncapacidad = "";

                                    var strIncapacidadesProf_FechaInicio = "";
                                    var strIncapacidadesProf_FechaFin = "";
                                    var strIncapacidadesProf_Cantidad = "";
                                    var strIncapacidadesProf_TipoIncapacidad = "";
                                    var strIncapacidadesProf_PagoIncapacidad = "";

                                    var strIncapacidadesLab_FechaInicio = "";
                                    var strIncapacidadesLab_FechaFin = "";
                                    var strIncapacidadesLab_Cantidad = "";
                                    var strIncapacidadesLab_TipoIncapacidad = "";
                                    var strIncapacidadesLab_PagoIncapacidad = "";

                                    // Each absence row is sorted into a kind by its mapped
                                    // subtype. A later row of the same kind overwrites the earlier
                                    // one's values, so at most one entry per kind survives.
                                    foreach (DataRow item in dtIncapacidades.Rows)
                                    {
                                        if (item["CodAusenciaSubTipo"].ToString().Equals(sAlias_CodTipoSubAusencia_Incap))
                                            RecorrerIncapacidad(item, fecIniPeriodo, fecFinPeriodo, cantidad_INCAP, pago_INCAP, out strIncapacidades_FechaInicio, out strIncapacidades_FechaFin, out strIncapacidades_Cantidad, out strIncapacidades_TipoIncapacidad, out strIncapacidades_PagoIncapacidad);

                                        else if (item["CodAusenciaSubTipo"].ToString().Equals(sAlias_CodTipoSubAusencia_IncapProf))
                                            RecorrerIncapacidad(item, fecIniPeriodo, fecFinPeriodo, cantidad_INCAPROF, pago_INCAPROF, out strIncapacidadesProf_FechaInicio, out strIncapacidadesProf_FechaFin, out strIncapacidadesProf_Cantidad, out strIncapacidadesProf_TipoIncapacidad, out strIncapacidadesProf_PagoIncapacidad);

                                        else if (item["CodAusenciaSubTipo"].ToString().Equals(sAlias_CodTipoSubAusencia_IncapLaboral))
                                            RecorrerIncapacidad(item, fecIniPeriodo, fecFinPeriodo, cantidad_INCAPLAB, pago_INCAPLAB, out strIncapacidadesLab_FechaInicio, out strIncapacidadesLab_FechaFin, out strIncapacidadesLab_Cantidad, out strIncapacidadesLab_TipoIncapacidad, out strIncapacidadesLab_PagoIncapacidad);
                                    }

                                    var sIncap_FechaInicio = "";
                                    var sIncap_FechaFin = "";
                                    var sIncap_Cantidad = "";
                                    var sIncap_TipoIncapacidad = "";
                                    var sIncap_PagoIncapacidad = "";

                                    // Present kinds are joined with | in the order INCAP,
                                    // INCAPROF, INCAPLAB, and all five field lists keep that
                                    // order. Example: INCAP and INCAPLAB present give
                                    // 2024-03-01|2024-03-10 as FechaInicio.
                                    if (strIncapacidades_TipoIncapacidad.Length > 0)
                                    {
                                        sIncap_FechaInicio = strIncapacidades_FechaInicio + "|";
                                        sIncap_FechaFin = strIncapacidades_FechaFin + "|";
                                        sIncap_TipoIncapacidad = strIncapacidades_TipoIncapacidad + "|";
                                        sIncap_PagoIncapacidad = strIncapacidades_PagoIncapacidad + "|";
                                        sIncap_Cantidad = strIncapacidades_Cantidad + "|";
                                    }

                                    // A kind counts as present when its subtype text is not empty;
                                    // RecorrerIncapacidad leaves that text empty when it fails.
                                    if (strIncapacidadesProf_TipoIncapacidad.Length > 0)
                                    {
                                        sIncap_FechaInicio = sIncap_FechaInicio + strIncapacidadesProf_FechaInicio + "|";
                                        sIncap_FechaFin = sIncap_FechaFin + strIncapacidadesProf_FechaFin + "|";
                                        sIncap_TipoIncapacidad = sIncap_TipoIncapacidad + strIncapacidadesProf_TipoIncapacidad + "|";
                                        sIncap_PagoIncapacidad = sIncap_PagoIncapacidad + strIncapacidadesProf_PagoIncapacidad + "|";
                                        sIncap_Cantidad = sIncap_Cantidad + strIncapacidadesProf_Cantidad + "|";
                                    }

                                    if (strIncapacidadesLab_TipoIncapacidad.Length > 0)
                                    {
                                        sIncap_FechaInicio = sIncap_FechaInicio + strIncapacidadesLab_FechaInicio;
                                        sIncap_FechaFin = sIncap_FechaFin + strIncapacidadesLab_FechaFin;
                                        sIncap_TipoIncapacidad = sIncap_TipoIncapacidad + strIncapacidadesLab_TipoIncapacidad;
                                        sIncap_PagoIncapacidad = sIncap_PagoIncapacidad + strIncapacidadesLab_PagoIncapacidad;
                                        sIncap_Cantidad = sIncap_Cantidad + strIncapacidadesLab_Cantidad;
                                    }

                                    // Removes the pipe left behind when the last present kind was
                                    // INCAP or INCAPROF. Example: only INCAP gives 2024-03-01|,
                                    // written as 2024-03-01.
                                    sb.Append((sIncap_FechaInicio.EndsWith("|") ? sIncap_FechaInicio.Substring(0, sIncap_FechaInicio.Length - 1) : sIncap_FechaInicio) + separator);
                                    sb.Append((sIncap_FechaFin.EndsWith("|") ? sIncap_FechaFin.Substring(0, sIncap_FechaFin.Length - 1) : sIncap_FechaFin) + separator);
                                    sb.Append((sIncap_Cantidad.EndsWith("|") ? sIncap_Cantidad.Substring(0, sIncap_Cantidad.Length - 1) : sIncap_Cantidad) + separator);
                                    sb.Append((sIncap_TipoIncapacidad.EndsWith("|") ? sIncap_TipoIncapacidad.Substring(0, sIncap_TipoIncapacidad.Length - 1) : sIncap_TipoIncapacidad) + separator);
                                    sb.Append((sIncap_PagoIncapacidad.EndsWith("|") ? sIncap_PagoIncapacidad.Substring(0, sIncap_PagoIncapacidad.Length - 1) : sIncap_PagoIncapacidad) + separator);
                                }
                                else
                                {
                                    sb.Append(separator);
                                    sb.Append(separator);
                                    sb.Append(separator);
                                    sb.Append(separator);
                                    sb.Append(separator);
                                }
                                // Empty field for the Licencias group title; the next one is the
                                // Licencias_MP title.
                                sb.Append(separator);


                                //---------------------------------------
                                //Licencias
                                //---------------------------------------
                                sb.Append(separator);

                                // The PrimaryKey check keeps Rows.Find, which throws on a keyless
                                // table, off a table whose load failed or came back as a
                                // columnless empty table.
                                DataRow drLicMP = dtLicMP.PrimaryKey.Length > 0 ? dtLicMP.Rows.Find(dr["NUMVINCULACION"].ToString()) : null;
                                if (drLicMP != null)
                                {
                                    try
                                    {
                                        DateTime sInicio = Convert.ToDateTime(drLicMP["FechaIni"]);
                                        // Start and end are clamped to the period. Example: a
                                        // licence from Feb 20 to Mar 10, generating March, writes
                                        // 2024-03-01 and 2024-03-10. A date that fails to convert
                                        // leaves its field empty.
                                        sb.Append((sInicio > fecIniPeriodo ? sInicio.ToString("yyyy-MM-dd") : fecIniPeriodo.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                    try
                                    {
                                        DateTime sFin = Convert.ToDateTime(drLicMP["FechaFin"]);
                                        sb.Append((sFin > fecFinPeriodo ? fecFinPeriodo.ToString("yyyy-MM-dd") : sFin.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                }
                                else
                                {
                                    sb.Append(separator);
                                    sb.Append(separator);
                                }

                                // Days and payment come from the query even when no licence row
                                // was found, so a line can show days with empty dates.
                                var cantidad_LICMP = dr["Cantidad_LICMP"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_LICMP"]) : 0;
                                sb.Append(cantidad_LICMP.ToString() + separator);
                                var sLicencia_Pago = dr["Pago_LICMP"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_LICMP"]) : 0;
                                sb.Append(String.Format("{0:0}", sLicencia_Pago) + separator);


                                sb.Append(separator);

                                DataRow drLicR = dtLicR.PrimaryKey.Length > 0 ? dtLicR.Rows.Find(dr["NUMVINCULACION"].ToString()) : null;
                                // Paid licence dates follow the same clamping and fallbacks as the
                                // MP group.
                                if (drLicR != null)
                                {
                                    try
                                    {
                                        DateTime sInicio = Convert.ToDateTime(drLicR["FechaIni"]);
                                        sb.Append((sInicio > fecIniPeriodo ? sInicio.ToString("yyyy-MM-dd") : fecIniPeriodo.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                    try
                                    {
                                        DateTime sFin = Convert.ToDateTime(drLicR["FechaFin"]);
                                        sb.Append((sFin > fecFinPeriodo ? fecFinPeriodo.ToString("yyyy-MM-dd") : sFin.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                }
                                else
                                {
                                    sb.Append(separator);
                                    sb.Append(separator);
                                }
                                var sLicR_Cantidad = dr["Cantidad_LICR"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_LICR"]) : 0;
                                sb.Append(sLicR_Cantidad.ToString() + separator);
                                var sLicR_Pago = dr["Pago_LICR"] != DBNull.Value ? Convert.ToDecimal(dr["Pago_LICR"]) : 0;
                                sb.Append(String.Format("{0:0}", sLicR_Pago) + separator);


                                // Empty field for the LicenciaNR title; this group has dates and
                                // days but no payment field.
                                sb.Append(separator);


                                var sLicNR_Cantidad = dr["Cantidad_LICNR"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_LICNR"]) : 0;
                                // Dates are looked up only when the query shows non-paid licence
                                // days; otherwise both date fields are empty.
                                if (sLicNR_Cantidad > 0)
                                {
                                    DateTime? sLicNR_Inicio = null;
                                    DateTime? sLicNR_Inicio2 = null;
                                    DateTime? sLicNR_Fin = null;
                                    DateTime? sLicNR_Fin2 = null;

                                    // First source: absences of the configured non-paid licence
                                    // types, clamped to the period. A failed conversion falls back
                                    // to the period bound, so start and end are always set
                                    // together.
                                    DataRow drLicNR = dtLicNR.PrimaryKey.Length > 0 ? dtLicNR.Rows.Find(dr["NUMVINCULACION"].ToString()) : null;
                                    if (drLicNR != null)
                                    {
                                        try
                                        {
                                            DateTime sInicio = Convert.ToDateTime(drLicNR["FechaIni"]);
                                            sLicNR_Inicio = (sInicio > fecIniPeriodo ? sInicio : fecIniPeriodo);
                                        }
                                        catch (Exception ex)
                                        {
                                            sLicNR_Inicio = (fecIniPeriodo);
                                        }
                                        try
                                        {
                                            DateTime sFin = Convert.ToDateTime(drLicNR["FechaFin"]);
                                            sLicNR_Fin = (sFin > fecFinPeriodo ? fecFinPeriodo : sFin);
                                        }
                                        catch (Exception ex)
                                        {
                                            sLicNR_Fin = fecFinPeriodo;
                                        }
                                    }

                                    // Second source: detail segments of this vinculación in the
                                    // labour situations of setting 6333 that overlap the period.
                                    // Only the first row's start and the last row's end are used.
                                    var dtLicNR2 = ObtenerVinculacionLicenciaNR(fecIniPeriodo, fecFinPeriodo, dr["NUMVINCULACION"].ToString(), sCoddeb_VaciSP);

                                    if (dtLicNR2.Rows.Count > 0)
                                    {
                                        try
                                        {
                                            // A null start falls back to the period start, and a
                                            // null end to the period end, so when this source has
                                            // rows both values are set.
                                            if (dtLicNR2.Rows[0]["FechaIni"] != DBNull.Value)
                                            {
                                                DateTime sInicio = Convert.ToDateTime(dtLicNR2.Rows[0]["FechaIni"]);
                                                sLicNR_Inicio2 = (sInicio > fecIniPeriodo ? sInicio : fecIniPeriodo);
                                            }
                                            else
                                            { sLicNR_Inicio2 = (fecIniPeriodo); }
                                        }
                                        catch (Exception ex)
                                        {
                                            sLicNR_Inicio2 = (fecIniPeriodo);
                                        }
                                        try
                                        {
                                            if (dtLicNR2.Rows[dtLicNR2.Rows.Count - 1]["FechaFin"] != DBNull.Value)
                                            {
                                                DateTime sFin = Convert.ToDateTime(dtLicNR2.Rows[dtLicNR2.Rows.Count - 1]["FechaFin"]);
                                                sLicNR_Fin2 = (sFin > fecFinPeriodo ? fecFinPeriodo : sFin);
                                            }
                                            else
                                            { sLicNR_Fin2 = (fecFinPeriodo); }
                                        }
                                        catch (Exception ex)
                                        {
                                            sLicNR_Fin2 = fecFinPeriodo;
                                        }
                                    }

                                    // Where both sources give dates, the earlier start and the
                                    // earlier end are written. Example: absence Mar 5 to Mar 20
                                    // and segment Mar 10 to Mar 31 write 2024-03-05 and
                                    // 2024-03-20. Each source sets its start and end together.
                                    if (sLicNR_Inicio != null || sLicNR_Inicio2 != null)
                                    {
                                        DateTime sLicNR_Inicio1;
                                        if (sLicNR_Inicio == null && sLicNR_Inicio2 != null)
                                            sLicNR_Inicio1 = sLicNR_Inicio2.Value;
                                        else if (sLicNR_Inicio != null && sLicNR_Inicio2 == null)
                                            sLicNR_Inicio1 = sLicNR_Inicio.Value;
                                        else
                                        {
                                            sLicNR_Inicio1 = (sLicNR_Inicio2 < sLicNR_Inicio ? sLicNR_Inicio2.Value : sLicNR_Inicio.Value);
                                        }
                                        sb.Append(sLicNR_Inicio1.ToString("yyyy-MM-dd") + separator);

                                        DateTime sLicNR_Fin1;
                                        if (sLicNR_Fin == null && sLicNR_Fin2 != null)
                                            sLicNR_Fin1 = sLicNR_Fin2.Value;
                                        else if (sLicNR_Fin != null && sLicNR_Fin2 == null)
                                            sLicNR_Fin1 = sLicNR_Fin.Value;
                                        else
                                        {
                                            sLicNR_Fin1 = (sLicNR_Fin2 < sLicNR_Fin ? sLicNR_Fin2.Value : sLicNR_Fin.Value);
                                        }
                                        sb.Append(sLicNR_Fin1.ToString("yyyy-MM-dd") + separator);
                                    }
                                    else
                                    {
                                        sb.Append(separator);
                                        sb.Append(separator);
                                    }
                                }
                                else
                                {
                                    sb.Append(separator);
                                    sb.Append(separator);
                                }
                                // The day count is written whether or not any dates were found.
                                sb.Append(sLicNR_Cantidad.ToString() + separator);

                                // Empty field for the Bonificaciones title; the Auxilios and
                                // Auxilio titles follow the two bonus amounts.
                                sb.Append(separator);

                                //---------------------------------------
                                //Bonificaciones
                                //---------------------------------------
                                var sBonificacionS = dr["BonificacionS"] != DBNull.Value ? Convert.ToDecimal(dr["BonificacionS"]) : 0;
                                sb.Append(String.Format("{0:0}", sBonificacionS) + separator);
                                var sBonificacionNS = dr["BonificacionNS"] != DBNull.Value ? Convert.ToDecimal(dr["BonificacionNS"]) : 0;
                                sb.Append(String.Format("{0:0}", sBonificacionNS) + separator);

                                sb.Append(separator);
                                sb.Append(separator);

                                //---------------------------------------
                                //Auxilios
                                //---------------------------------------
                                var sAuxilios = dr["Auxilios"] != DBNull.Value ? Convert.ToDecimal(dr["Auxilios"]) : 0;
                                sb.Append(String.Format("{0:0}", sAuxilios) + separator);
                                var sAuxiliosNS = dr["AuxilioNS"] != DBNull.Value ? Convert.ToDecimal(dr["AuxilioNS"]) : 0;
                                sb.Append(String.Format("{0:0}", sAuxiliosNS) + separator);

                                sb.Append(separator);
                                sb.Append(separator);

                                //---------------------------------------
                                //Huelgas legales
                                //---------------------------------------

                                DataRow drLicHuelga = dtLicHuelga.PrimaryKey.Length > 0 ? dtLicHuelga.Rows.Find(dr["NUMVINCULACION"].ToString()) : null;
                                // Strike dates use the same lookup and clamping as the licences;
                                // only a day count follows, with no payment field.
                                if (drLicHuelga != null)
                                {
                                    try
                                    {
                                        DateTime sInicio = Convert.ToDateTime(drLicHuelga["FechaIni"]);
                                        sb.Append((sInicio > fecIniPeriodo ? sInicio.ToString("yyyy-MM-dd") : fecIniPeriodo.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                    try
                                    {
                                        DateTime sFin = Convert.ToDateTime(drLicHuelga["FechaFin"]);
                                        sb.Append((sFin > fecFinPeriodo ? fecFinPeriodo.ToString("yyyy-MM-dd") : sFin.ToString("yyyy-MM-dd")) + separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                }
                                else
                                {
                                    sb.Append(separator);
                                    sb.Append(separator);
                                }
                                var sCantHuelga = dr["Cantidad_HUELGA"] != DBNull.Value ? Convert.ToInt32(dr["Cantidad_HUELGA"]) : 0;
                                sb.Append(sCantHuelga.ToString() + separator);

                                // Two empty fields for the OtrosConceptos and OtroConceptos
                                // titles.
                                sb.Append(separator);

                                sb.Append(separator);
                                //---------------------------------------
                                //OTROS
                                //---------------------------------------
                                var sOtros_Salarial = dr["ConceptoS"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS"]) : 0;
                                var sOtros_NSalarial = dr["ConceptoN"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN"]) : 0;
                                // The description is written only when either amount is positive,
                                // and the same rule holds for the numbered pairs 1 to 12. For this
                                // first pair the query takes the description from setting 6319, or
                                // from the NE_OTROS_SALARIAL collection name when that setting is
                                // DETALLE.
                                if (sOtros_Salarial > 0 || sOtros_NSalarial > 0)
                                    sb.Append(dr["DescripcionConcepto"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial) + separator);

                                var sOtros_Salarial1 = dr["ConceptoS1"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS1"]) : 0;
                                var sOtros_NSalarial1 = dr["ConceptoN1"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN1"]) : 0;
                                if (sOtros_Salarial1 > 0 || sOtros_NSalarial1 > 0)
                                    sb.Append(dr["DescripcionConcepto1"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial1) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial1) + separator);

                                var sOtros_Salarial2 = dr["ConceptoS2"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS2"]) : 0;
                                var sOtros_NSalarial2 = dr["ConceptoN2"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN2"]) : 0;
                                if (sOtros_Salarial2 > 0 || sOtros_NSalarial2 > 0)
                                    sb.Append(dr["DescripcionConcepto2"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial2) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial2) + separator);

                                var sOtros_Salarial3 = dr["ConceptoS3"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS3"]) : 0;
                                var sOtros_NSalarial3 = dr["ConceptoN3"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN3"]) : 0;
                                if (sOtros_Salarial3 > 0 || sOtros_NSalarial3 > 0)
                                    sb.Append(dr["DescripcionConcepto3"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial3) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial3) + separator);

                                var sOtros_Salarial4 = dr["ConceptoS4"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS4"]) : 0;
                                var sOtros_NSalarial4 = dr["ConceptoN4"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN4"]) : 0;
                                if (sOtros_Salarial4 > 0 || sOtros_NSalarial4 > 0)
                                    sb.Append(dr["DescripcionConcepto4"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial4) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial4) + separator);

                                var sOtros_Salarial5 = dr["ConceptoS5"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS5"]) : 0;
                                var sOtros_NSalarial5 = dr["ConceptoN5"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN5"]) : 0;
                                if (sOtros_Salarial5 > 0 || sOtros_NSalarial5 > 0)
                                    sb.Append(dr["DescripcionConcepto5"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial5) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial5) + separator);

                                var sOtros_Salarial6 = dr["ConceptoS6"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS6"]) : 0;
                                var sOtros_NSalarial6 = dr["ConceptoN6"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN6"]) : 0;
                                if (sOtros_Salarial6 > 0 || sOtros_NSalarial6 > 0)
                                    sb.Append(dr["DescripcionConcepto6"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial6) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial6) + separator);

                                var sOtros_Salarial7 = dr["ConceptoS7"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS7"]) : 0;
                                var sOtros_NSalarial7 = dr["ConceptoN7"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN7"]) : 0;
                                if (sOtros_Salarial7 > 0 || sOtros_NSalarial7 > 0)
                                    sb.Append(dr["DescripcionConcepto7"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial7) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial7) + separator);

                                var sOtros_Salarial8 = dr["ConceptoS8"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS8"]) : 0;
                                var sOtros_NSalarial8 = dr["ConceptoN8"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN8"]) : 0;
                                if (sOtros_Salarial8 > 0 || sOtros_NSalarial8 > 0)
                                    sb.Append(dr["DescripcionConcepto8"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial8) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial8) + separator);

                                var sOtros_Salarial9 = dr["ConceptoS9"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS9"]) : 0;
                                var sOtros_NSalarial9 = dr["ConceptoN9"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN9"]) : 0;
                                if (sOtros_Salarial9 > 0 || sOtros_NSalarial9 > 0)
                                    sb.Append(dr["DescripcionConcepto9"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial9) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial9) + separator);

                                var sOtros_Salarial10 = dr["ConceptoS10"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS10"]) : 0;
                                var sOtros_NSalarial10 = dr["ConceptoN10"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN10"]) : 0;
                                if (sOtros_Salarial10 > 0 || sOtros_NSalarial10 > 0)
                                    sb.Append(dr["DescripcionConcepto10"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial10) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial10) + separator);

                                var sOtros_Salarial11 = dr["ConceptoS11"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS11"]) : 0;
                                var sOtros_NSalarial11 = dr["ConceptoN11"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN11"]) : 0;
                                if (sOtros_Salarial11 > 0 || sOtros_NSalarial11 > 0)
                                    sb.Append(dr["DescripcionConcepto11"].ToString() + separator);
                                else sb.Append(separator);

                                sb.Append(String.Format("{0:0}", sOtros_Salarial11) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial11) + separator);

                                var sOtros_Salarial12 = dr["ConceptoS12"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoS12"]) : 0;
                                var sOtros_NSalarial12 = dr["ConceptoN12"] != DBNull.Value ? Convert.ToDecimal(dr["ConceptoN12"]) : 0;
                                if (sOtros_Salarial12 > 0 || sOtros_NSalarial12 > 0)
                                    sb.Append(dr["DescripcionConcepto12"].ToString() + separator);
                                else sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sOtros_Salarial12) + separator);
                                sb.Append(String.Format("{0:0}", sOtros_NSalarial12) + separator);

                                //---------------------------------------
                                //Compensaciones
                                //---------------------------------------
                                sb.Append(separator);
                                sb.Append(separator);

                                var sCompensacionO = dr["CompensacionO"] != DBNull.Value ? Convert.ToDecimal(dr["CompensacionO"]) : 0;
                                sb.Append(String.Format("{0:0}", sCompensacionO) + separator);
                                var sCompensacionE = dr["CompensacionE"] != DBNull.Value ? Convert.ToDecimal(dr["CompensacionE"]) : 0;
                                sb.Append(String.Format("{0:0}", sCompensacionE) + separator);

                                sb.Append(separator);
                                sb.Append(separator);

                                //---------------------------------------
                                //Bono EPCTV no constitutivo
                                //---------------------------------------

                                var sPagoS = dr["PagoS"] != DBNull.Value ? Convert.ToDecimal(dr["PagoS"]) : 0;
                                var sPagoNS = dr["PagoNS"] != DBNull.Value ? Convert.ToDecimal(dr["PagoNS"]) : 0;
                                var sPagoAlimentacionS = dr["PagoAlimentacionS"] != DBNull.Value ? Convert.ToDecimal(dr["PagoAlimentacionS"]) : 0;
                                var sPagoAlimentacionNS = dr["PagoAlimentacionN_S"] != DBNull.Value ? Convert.ToDecimal(dr["PagoAlimentacionN_S"]) : 0;
                                //Bonos
                                sb.Append(String.Format("{0:0}", sPagoS) + separator);
                                sb.Append(String.Format("{0:0}", sPagoNS) + separator);
                                sb.Append(String.Format("{0:0}", sPagoAlimentacionS) + separator);
                                sb.Append(String.Format("{0:0}", sPagoAlimentacionNS) + separator);

                                sb.Append(separator);

                                //---------------------------------------
                                //Comisiones
                                //---------------------------------------

                                var sComision = dr["Comision"] != DBNull.Value ? Convert.ToDecimal(dr["Comision"]) : 0;
                                sb.Append(String.Format("{0:0}", sComision) + separator);

                                sb.Append(separator);

                                //---------------------------------------
                                //Pago Terceros
                                //---------------------------------------

                                var sPagoTercero = dr["PagoTercero"] != DBNull.Value ? Convert.ToDecimal(dr["PagoTercero"]) : 0;
                                sb.Append(String.Format("{0:0}", sPagoTercero) + separator);

                                sb.Append(separator);

                                //---------------------------------------
                                //Anticipos
                                //---------------------------------------

                                var sAnticipo = dr["Anticipo"] != DBNull.Value ? Convert.ToDecimal(dr["Anticipo"]) : 0;
                                sb.Append(String.Format("{0:0}", sAnticipo) + separator);

                                //---------------------------------------
                                //Bono EPCTV constitutivo
                                //---------------------------------------
                                var sDotacion = dr["Dotacion"] != DBNull.Value ? Convert.ToDecimal(dr["Dotacion"]) : 0;
                                sb.Append(String.Format("{0:0}", sDotacion) + separator);
                                var sApoyoSost = dr["ApoyoSost"] != DBNull.Value ? Convert.ToDecimal(dr["ApoyoSost"]) : 0;
                                sb.Append(String.Format("{0:0}", sApoyoSost) + separator);
                                var sTeletrabajo = dr["Teletrabajo"] != DBNull.Value ? Convert.ToDecimal(dr["Teletrabajo"]) : 0;
                                sb.Append(String.Format("{0:0}", sTeletrabajo) + separator);

                                //---------------------------------------
                                //Bono Retiro
                                //---------------------------------------
                                var sBonifRetiro = dr["BonifRetiro"] != DBNull.Value ? Convert.ToDecimal(dr["BonifRetiro"]) : 0;
                                sb.Append(String.Format("{0:0}", sBonifRetiro) + separator);

                                //---------------------------------------
                                //Indemnizacion
                                //---------------------------------------
                                var sIndemnizacion = dr["Indemnizacion"] != DBNull.Value ? Convert.ToDecimal(dr["Indemnizacion"]) : 0;
                                sb.Append(String.Format("{0:0}", sIndemnizacion) + separator);

                                //---------------------------------------
                                //Reintegro
                                //---------------------------------------
                                var sReintegro = dr["Reintegro"] != DBNull.Value ? Convert.ToDecimal(dr["Reintegro"]) : 0;
                                sb.Append(String.Format("{0:0}", sReintegro) + separator);

                                // Titles for Deducciones and Salud. On the deduction side the
                                // header repeats the PagosTerceros, Anticipos and Reintegro names,
                                // which are filled from the _DED and _OTROS columns.
                                sb.Append(separator);
                                sb.Append(separator);
                                //---------------------------------------
                                //Deducciones
                                //---------------------------------------
                                //--SALUD
                                decimal sSalud = dr["Deduccion_SALUD"] != DBNull.Value ? Convert.ToDecimal(dr["Deduccion_SALUD"]) : 0;
                                // A percentage found by ObtenerVariacionPorcentajeSalud replaces
                                // the NE_SALUD alias; Convert.ToInt32 rounds it, ties to even,
                                // e.g. 4.5 becomes 4. Either way it is written only with a
                                // positive deduction, though the query runs on every row.
                                DataTable dSalud = ObtenerVariacionPorcentajeSalud(periodoAnio + periodoMes + "%", dr["NUMVINCULACION"].ToString());
                                if (dSalud.Rows.Count > 0)
                                {
                                    DataRow dr1 = dSalud.Rows[0];
                                    sb.Append((sSalud > 0 ? Convert.ToInt32(dr1["VALOR"]) + separator : separator));
                                }
                                else
                                    sb.Append((sSalud > 0 ? dr["PorcentajeSalud"].ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", sSalud) + separator);


                                sb.Append(separator);
                                //--Pension
                                decimal sPension = dr["Deduccion_PENSION"] != DBNull.Value ? Convert.ToDecimal(dr["Deduccion_PENSION"]) : 0;
                                // The pension percentage comes from the NE_FONDO_PENSION alias of
                                // the row's scheme.
                                sb.Append((sPension > 0 ? dr["PorcentajePension"].ToString() + separator : separator));
                                sb.Append(String.Format("{0:0}", sPension) + separator);

                                sb.Append(separator);
                                //--Subsidio Pensión
                                decimal sSubSPensionTemp = dr["DeduccionSP"] != DBNull.Value ? Convert.ToDecimal(dr["DeduccionSP"]) : 0;
                                // Setting 6330, default 0.005, is written as stored whenever
                                // DeduccionSP is positive.
                                sb.Append((sSubSPensionTemp > 0 ? sPorSPel + separator : separator));
                                sb.Append(String.Format("{0:0}", sSubSPensionTemp) + separator);

                                //--Subsistencia
                                decimal sSubSostenimientoTemp = (dr["DeduccionSub"] != DBNull.Value ? Convert.ToDecimal(dr["DeduccionSub"]) : 0);
                                // The subsistence percentage is looked up only for a positive
                                // deduction. Its absolute value is written rounded, e.g. -2
                                // becomes 2, and every failure or missing row leaves the field
                                // empty.
                                if (sSubSostenimientoTemp > 0)
                                {
                                    try
                                    {
                                        DataTable dSub = ObtenerPorcentajeSub(periodoAnio + periodoMes + "%", dr["NUMVINCULACION"].ToString());
                                        if (dSub.Rows.Count > 0)
                                        {
                                            DataRow dr1 = dSub.Rows[0];
                                            if (dr1 != null)
                                            {
                                                try
                                                {
                                                    decimal sPct = (dr1["VALOR"] != DBNull.Value ? Convert.ToDecimal(dr1["VALOR"]) : 0);
                                                    sb.Append(String.Format("{0:0}", (sPct < 0 ? sPct * -1 : sPct)) + separator);
                                                }
                                                catch (Exception ex)
                                                {
                                                    sb.Append(separator);
                                                }
                                            }
                                            else
                                            {
                                                sb.Append(separator);
                                            }
                                        }
                                        else
                                            sb.Append(separator);
                                    }
                                    catch (Exception ex)
                                    {
                                        sb.Append(separator);
                                    }
                                }
                                else
                                    sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sSubSostenimientoTemp) + separator);


                                sb.Append(separator);
                                sb.Append(separator);
                                //--Sindicatos
                                decimal sSindicatos = dr["Deduccion_SIND"] != DBNull.Value ? Convert.ToDecimal(dr["Deduccion_SIND"]) : 0;
                                // Union percentage from the NE_SINDI alias, written only with a
                                // positive deduction.
                                if (sSindicatos > 0)
                                    sb.Append(dr["Porcentaje_SIND"].ToString() + separator);
                                else
                                    sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sSindicatos) + separator);

                                sb.Append(separator);
                                sb.Append(separator);
                                //--Sanciones
                                decimal sSancionPub = dr["SancionPublic"] != DBNull.Value ? Convert.ToDecimal(dr["SancionPublic"]) : 0;
                                sb.Append(String.Format("{0:0}", sSancionPub) + separator);
                                decimal sSancionPriv = dr["SancionPriv"] != DBNull.Value ? Convert.ToDecimal(dr["SancionPriv"]) : 0;
                                sb.Append(String.Format("{0:0}", sSancionPriv) + separator);

                                sb.Append(separator);
                                sb.Append(separator);

                                //--Libranzas
                                decimal sLibranzas = dr["Deduccion_LIBR"] != DBNull.Value ? Convert.ToDecimal(dr["Deduccion_LIBR"]) : 0;
                                // The libranza description comes from CONFIGURACION_FRH(6318) in
                                // the query and appears only with a positive deduction.
                                if (sLibranzas > 0)
                                    sb.Append(dr["DescripcionLibranza"].ToString() + separator);
                                else
                                    sb.Append(separator);
                                sb.Append(String.Format("{0:0}", sLibranzas) + separator);

                                sb.Append(separator);
                                //--Pagos Terceros
                                decimal sPagoTercero_Ded = dr["PagoTercero_DED"] != DBNull.Value ? Convert.ToDecimal(dr["PagoTercero_DED"]) : 0;
                                sb.Append(String.Format("{0:0}", sPagoTercero_Ded) + separator);

                                sb.Append(separator);
                                //--Anticipo
                                decimal sAnticipo_Ded = dr["Anticipo_DED"] != DBNull.Value ? Convert.ToDecimal(dr["Anticipo_DED"]) : 0;
                                sb.Append(String.Format("{0:0}", sAnticipo_Ded) + separator);

                                sb.Append(separator);
                                //--Otras Deducciones
                                decimal sOtras_Ded = dr["OtraDeduccion"] != DBNull.Value ? Convert.ToDecimal(dr["OtraDeduccion"]) : 0;
                                sb.Append(String.Format("{0:0}", sOtras_Ded) + separator);

                                //--Pension volunatria
                                decimal sPension_vol_Ded = dr["PensionVoluntaria"] != DBNull.Value ? Convert.ToDecimal(dr["PensionVoluntaria"]) : 0;
                                sb.Append(String.Format("{0:0}", sPension_vol_Ded) + separator);

                                //--Retención en la fuente
                                decimal sReteFuente_Ded = dr["RetencionFuente"] != DBNull.Value ? Convert.ToDecimal(dr["RetencionFuente"]) : 0;
                                sb.Append(String.Format("{0:0}", sReteFuente_Ded) + separator);

                                //--AFC
                                decimal sAFC_Ded = dr["AFC"] != DBNull.Value ? Convert.ToDecimal(dr["AFC"]) : 0;
                                sb.Append(String.Format("{0:0}", sAFC_Ded) + separator);

                                //--Cooperativa
                                decimal sCoop_Ded = dr["Cooperativa"] != DBNull.Value ? Convert.ToDecimal(dr["Cooperativa"]) : 0;
                                sb.Append(String.Format("{0:0}", sCoop_Ded) + separator);

                                //--Embargo Fisc
                                decimal sEmbargoF_Ded = dr["EmbargoFiscal"] != DBNull.Value ? Convert.ToDecimal(dr["EmbargoFiscal"]) : 0;
                                sb.Append(String.Format("{0:0}", sEmbargoF_Ded) + separator);

                                //--Plan Complement
                                decimal sPlanComp_Ded = dr["PlanComplementarios"] != DBNull.Value ? Convert.ToDecimal(dr["PlanComplementarios"]) : 0;
                                sb.Append(String.Format("{0:0}", sPlanComp_Ded) + separator);

                                //--Educación
                                decimal sEduc_Ded = dr["Educacion"] != DBNull.Value ? Convert.ToDecimal(dr["Educacion"]) : 0;
                                sb.Append(String.Format("{0:0}", sEduc_Ded) + separator);

                                //--Reintegro
                                decimal sReintegro_Ded = dr["Reintegro_OTROS"] != DBNull.Value ? Convert.ToDecimal(dr["Reintegro_OTROS"]) : 0;
                                sb.Append(String.Format("{0:0}", sReintegro_Ded) + separator);

                                //--Deuda
                                decimal sDeuda_Ded = dr["Deuda_OTROS"] != DBNull.Value ? Convert.ToDecimal(dr["Deuda_OTROS"]) : 0;
                                sb.Append(String.Format("{0:0}", sDeuda_Ded) + separator);

                                //Redondeo
                                sb.Append(separator);

                                //Devengado
                                var sDevengadosTotal = sSueldoTrabajado + sAuxilioTransporte + sViaticoManuAlojS + sViaticoManuAlojNS
                            + pagoHED + pagoHEN + pagoHRN + pagoHEDDF + pagoHRDDF + pagoHENDF + pagoHRNDF
                            + pagoVAC + sVacacionesC_Pago + sPago_PR + sPagoNS_PR + sPago_CESAN + ssPago_intereses_CESAN
                            + pago_INCAP + pago_INCAPROF + pago_INCAPLAB + sLicencia_Pago + sLicR_Pago
                            + sBonificacionS + sBonificacionNS + sAuxilios + sAuxiliosNS + sOtros_Salarial + sOtros_NSalarial
                            + sOtros_Salarial1 + sOtros_NSalarial1 + sOtros_Salarial2 + sOtros_NSalarial2 + sOtros_Salarial3 + sOtros_NSalarial3
                            + sOtros_Salarial4 + sOtros_NSalarial4 + sOtros_Salarial5 + sOtros_NSalarial5 + sOtros_Salarial6 + sOtros_NSalarial6
                            + sOtros_Salarial7 + sOtros_NSalarial7 + sOtros_Salarial8 + sOtros_NSalarial8 + sOtros_Salarial9 + sOtros_NSalarial9
                            + sOtros_Salarial10 + sOtros_NSalarial10 + sOtros_Salarial11 + sOtros_NSalarial11 + sOtros_Salarial12 + sOtros_NSalarial12
                            + sCompensacionO + sCompensacionE + sPagoS + sPagoNS + sPagoAlimentacionS + sPagoAlimentacionNS + sComision + sPagoTercero
                            + sAnticipo + sDotacion + sApoyoSost + sTeletrabajo + sBonifRetiro + sIndemnizacion + sReintegro;

                                // The devengados total sums the unrounded payment values written
                                // above. All other-concept pairs, ConceptoS and ConceptoN through
                                // ConceptoS12 and ConceptoN12, are included. Day or hour
                                // quantities are not part of it.
                                sb.Append(String.Format("{0:0}", sDevengadosTotal) + separator);

                                //Deducción
                                var sDeduccionesTotal = sSalud + sPension + sSubSPensionTemp + sSubSostenimientoTemp + sSindicatos
                                    + sSancionPub + sSancionPriv + sLibranzas + sPagoTercero_Ded + sAnticipo_Ded + sOtras_Ded
                                    + sPension_vol_Ded + sReteFuente_Ded + sAFC_Ded + sCoop_Ded + sEmbargoF_Ded + sPlanComp_Ded + sEduc_Ded + sReintegro_Ded + sDeuda_Ded;

                                // The deductions total also uses unrounded amounts, so a printed
                                // total can differ from the sum of the printed fields. Example:
                                // two deductions of 10.4 print as 10 each, while their total 20.8
                                // prints as 21.
                                sb.Append(String.Format("{0:0}", sDeduccionesTotal) + separator);

                                //Comprobante total
                                var sComprobanteTotal = sDevengadosTotal - sDeduccionesTotal;
                                // Net amount is devengados minus deducciones, e.g. 2000000 minus
                                // 160000 gives 1840000.
                                sb.Append(String.Format("{0:0}", sComprobanteTotal) + separator);

                                // Email is the last field and has no trailing separator; a null
                                // becomes empty.
                                sb.Append(dr["Email"] != DBNull.Value ? dr["Email"] : String.Empty);

                                // The builder returned by ReemplazarCaracteresEspeciales replaces
                                // sb, so everything below works on that object.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                //Generar Nodo guia
                                prcHerramientas.GenerarNodoGuia(dr);

                                //Se arma la información en líneas
                                var sbLine = new StringBuilder();
                                // Copies the finished line into a one-row table of string columns
                                // split on the separator.
                                sbLine.Append(sb);
                                DataTable sbDataTable = InsertDataIntoDataTable(sbLine);

                                // conBucle grows only for written lines, so it equals
                                // totalRegistros on the last row only when no row was left out by
                                // the retirement check.
                                conBucle++;
                                prcHerramientas.EscribirLinea(sb);
                                // A VN line other than the last stores its net amount; an RJ line
                                // stores devengados plus deducciones. Lines of other classes keep
                                // the stored value.
                                if (conBucle < totalRegistros && EmpleadoAntes == "VN")
                                {
                                    ValorDiferencia = sComprobanteTotal;
                                }
                                else if (conBucle < totalRegistros && EmpleadoAntes == "RJ")
                                {
                                    ValorDiferencia = sDevengadosTotal + sDeduccionesTotal;
                                }

                                // On the last line the net amount becomes devengados minus the
                                // stored value. Example: an earlier VN line with net 800 and a
                                // last line with devengados 1500 give 700. This runs after the
                                // line was passed to EscribirLinea.
                                if (conBucle == totalRegistros)
                                {
                                    decimal ValueToAdd = sDevengadosTotal - ValorDiferencia;

                                    sComprobanteTotal = ValueToAdd;
                                    
                                    string originalString = sb.ToString();
                                    string[] values = originalString.Split(';');

                                    // Modify the value at index 274
                                    int indexToModify = 274;
                                    // ToString keeps the decimal digits, unlike the {0:0} format
                                    // used for the other amounts; e.g. 700.45 stays 700.45.
                                    string replacementValue = sComprobanteTotal.ToString();

                                    // A line with fewer fields is left unchanged by this bounds
                                    // check.
                                    if (indexToModify >= 0 && indexToModify < values.Length)
                                    {
                                        values[indexToModify] = replacementValue;
                                    }

                                    // Join the modified array back into a string
                                    string modifiedString = string.Join(";", values);

                                    sb.Clear();
                                    sb.Append(modifiedString);

                                    // The amount is appended again at the very end, right after
                                    // the Email text, with no separator between them.
                                    sb.Append(string.Format("{0:0}", sComprobanteTotal));
                                }
                            }
                            
                        }
                        

                    }
                    

                    #endregion Trabajador y Vinculacion
                    #region Cerrar archivo y subir

                    // Stores the last number handed out, so the next run continues after it. It
                    // writes the setting the starting number was read from. This runs only when both passes
                    // over the query finished without an exception.
                    ActualizarConfiguracion(consecutivo, codConfigConseNumLiq);

                    // Status messages, closing the file, storing it and the final Terminado state
                    // follow in this order, reached only when both passes finished without an
                    // escaping exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    #endregion Cerrar archivo y subir
                }
            }
            catch (Exception ex)
            {
                // The exception goes to UtilHG.EventoCatch, and the request is marked Error with
                // its full text, stack trace included.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // On the normal path the using block has already disposed the connection; this
                // closes it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar: it stores the request XML, request code and both flags, builds
        /// a new PeticionBD and marks the request as in process with the text Iniciando....
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Returns the value of the Param element at the zero-based index under
        /// PeticionReporte/Params. A missing index, Cod or TipoDato node, or a Cod that is not a
        /// decimal, throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object valor;
            string TipoDato;

            //XPath
            XmlDocument xmlDoc = new XmlDocument();

            //Cargar el XML
            xmlDoc.LoadXml(sParamXML);

            //Buscar nodo peticionReporte y conseguir información necesaria
            XmlNode xnPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnParams = xnPeticionReporte.SelectSingleNode("Params");
            XmlNodeList xnParamsLista = xnParams.SelectNodes("Param");

            XmlNode xnParam = xnParamsLista[iIndex];

            cod = Decimal.Parse(xnParam.SelectSingleNode("Cod").InnerText);
            TipoDato = xnParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (TipoDato == "F")
            {
                try
                {
                    // Type F values must match yyyy/MM/dd: 2024/03/15 parses, while 2024-03-15
                    // fails and yields DateTime.MinValue; other types return the Valor text as is.
                    valor = DateTime.ParseExact(xnParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                }
                catch (Exception ex)
                {
                    valor = DateTime.MinValue;
                }
            }
            else
            {
                valor = xnParam.SelectSingleNode("Valor").InnerText.ToString();
            }
            return valor;
        }

        /// <summary>
        /// Builds the main SQL text and creates its parameters on dbCommand. Each NE_ collection is
        /// summed by a CASE per output column; grouping by vinculación, worker data, additional
        /// info and LIQ.CLASECONCEPTO lets one vinculación yield several rows, ordered by
        /// NUMVINCULACION. estadosLiq is pasted into an IN list.
        /// </summary>
        public string ObtenerConsultaPrincipal(IDbCommand dbCommand, string esMultiEmpresa, string estadosLiq)
        {
            // Signed value: each concept's amount times its collection sign, used in every SUM
            // below.
            var cValor = "LIQ.VALOR * CC.SIGNO";
            // Oracle compares the scheme with the whole value of setting 6540; other providers
            // split that value on commas with string_split and compare with each item. Example:
            // 10,20 matches schemes 10 and 20 outside Oracle.
            var eVIGENCIASDOCENTE = Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient)
                ? @" ( SELECT Configuracion FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6540 ) "
                : @" ( SELECT Value FROM CONFIGURACION_TH CROSS APPLY string_split(CONFIGURACION, ',') WHERE CODCONFIGURACION=6540 ) ";
            // FechaRetiro and FechaRetiroLiq come back as text: the latest date joined to an empty
            // string when retirement is confirmed and the state is 1 or 2, otherwise empty. With
            // CONFIGURACION_FRH(6535) = 'N', Sueldo is BASICOENCARGO unless null or 0, else
            // BASICO; otherwise schemes in setting 6540 take the FIACNCHORCAT sum for the period.
            string consulta =
			@"SELECT 
					(SELECT MIN (FECHAINGRESOEMPRESA) FROM VINCULACION_TPP WHERE NUMVINCULACION=LIQ.NUMVINCULACION) FechaIngreso,
					(SELECT CASE WHEN RETIROCONFIRMADO = 'S' AND CODVINCULACIONESTADO IN ('1','2') 
					THEN ('' " + Motor.Sql.Concat() + @" MAX(RETIROFECHA)) ELSE ('') END  FROM VINCULACION_TPP 
					WHERE NUMVINCULACION=LIQ.NUMVINCULACION GROUP BY RETIROCONFIRMADO,CODVINCULACIONESTADO) FechaRetiro,
					(SELECT CASE WHEN RETIROCONFIRMADO = 'S' AND CODVINCULACIONESTADO IN ('1','2') 
					THEN ('' " + Motor.Sql.Concat() + @" MAX(RETIROFECHALIQ)) ELSE ('') END  FROM VINCULACION_TPP 
					WHERE NUMVINCULACION=LIQ.NUMVINCULACION GROUP BY RETIROCONFIRMADO,CODVINCULACIONESTADO) FechaRetiroLiq,
					LIQ.CODEMPLEADO CodigoTrabajador, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_PREFIJO', EMP.CODEMPRESA) Prefijo, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_PAIS', EMP.CODPAIS) PaisXML, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_DEPTO', EMPCIU.CODDEPARTAMENTO) DepartamentoEstadoXML, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_CIUDAD',  EMP.CODCIUDAD ) MunicipioCiudadXML, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_IDIOMA', EMP.CODPAIS) Idioma, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_PERIODO', VDET.CODFRECUENCIA) PeriodoNomina, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_MONEDA', EMP.CODPAIS) TipoMoneda,
					EMP.EMPRESA RazonSocial,
					EMP.NITEMPRESA NIT,
					EMP.DIGITOVERIFICACION DV, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_PAIS', EMP.CODPAIS) PaisEmpre, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_DEPTO', EMPCIU.CODDEPARTAMENTO) DepartamentoEstadoEmpre, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_CIUDAD',  EMP.CODCIUDAD ) MunicipioCiudadEmpre,  
					EMP.DIRECCION Direccion,
					CASE WHEN INFA.CODINFOADICIONALTIPO ='NETT' THEN INFA.VALOR ELSE '01' END TipoTrabajador, 
					CASE WHEN INFA.CODINFOADICIONALTIPO ='NESTT' THEN INFA.VALOR ELSE '00' END SubTipoTrabajador, 
					CASE WHEN  VDET.CODGRUPORIESGO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6314) THEN 'TRUE' ELSE 'FALSE' END AltoRiegoPension, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_TIPODOC',  EMPL.CODTIPODOCUMENTO ) TipoDocumento,
					EMPL.NUMDOCUMENTO NumeroDocumento,
					EMPL.APELLIDO1 PrimerApellido,
					EMPL.APELLIDO2 SegundoApellido,
					EMPL.NOMBRE1 PrimerNombre, 
					EMPL.NOMBRE2 OtrosNombres, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_PAISLABORA', VDETUBI.CODPAIS) LugarTrabajoPais, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_DEPTOLABORA', VDETUBI.CODDEPARTAMENTO) LugarTrabajoDepartamentoEstado, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_CIUDADLABORA',  VDETUBI.CODCIUDAD ) LugarTrabajoMunicipioCiudad, 
					EMPL.DIRECCION LugarTrabajoDireccion, 
					CASE WHEN VDET.CODVINCULACIONTIPO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1099) THEN 'TRUE' ELSE 'FALSE' END SalarioIntegral, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_NIVELCONTRATA',  VDET.CODNIVELCONTRATACION ) TipoContrato, 
					CASE WHEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6535) = 'N' THEN 
						CASE WHEN VDET.BASICOENCARGO IS NULL THEN VDET.BASICO 
						WHEN VDET.BASICOENCARGO = 0 THEN VDET.BASICO 
						ELSE VDET.BASICOENCARGO END
					ELSE 
					CASE WHEN VDET.CODESQUEMA IN " + eVIGENCIASDOCENTE + @"
                        THEN (select SUM(LIQ2.VALOR) from COLECCIONCONCEPTO_TCL COLE 
						        INNER JOIN LIQUIDACION_TCL LIQ2 ON LIQ2.CODCONCEPTO = COLE.CODCONCEPTO 
                                WHERE COLE.CODCOLECCION = 'FIACNCHORCAT' AND LIQ2.NUMVINCULACION = LIQ.NUMVINCULACION AND LIQ2.CODNOMINA LIKE " + Motor.CrearParam(dbCommand, "Periodo") + @" )
						ELSE VDET.BASICO END 
					END Sueldo, 
					LIQ.CODEMPLEADO CodigoTrabajador, 
					CASE WHEN INFA.CODINFOADICIONALTIPO ='NEMET' THEN INFA.VALOR ELSE " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_METPAGO',  INFBANC.CODCUENTATIPO ) END Metodo, 
					BANC.BANCO Banco, 
					CTIP.CUENTATIPO TipoCuenta, 
					LIQB.NUMCUENTA NumeroCuenta,  
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIAST' THEN " + cValor + @" ELSE 0 END) DiasTrabajados,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_BASICO' THEN " + cValor + @" ELSE 0 END) SueldoTrabajado, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_AUXTR' THEN " + cValor + @" ELSE 0 END) AuxilioTransporte,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_VIATS' THEN " + cValor + @" ELSE 0 END) ViaticoManuAlojS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_VIATNS' THEN " + cValor + @" ELSE 0 END) ViaticoManuAlojNS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HED' THEN " + cValor + @" ELSE 0 END) Cantidad_HED,   
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHED' THEN " + cValor + @" ELSE 0 END) Pago_HED,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HEN' THEN " + cValor + @" ELSE 0 END) Cantidad_HEN,  
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHEN' THEN " + cValor + @" ELSE 0 END) Pago_HEN,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HRN' THEN " + cValor + @" ELSE 0 END) Cantidad_HRN, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHRN' THEN " + cValor + @" ELSE 0 END) Pago_HRN,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HDDF' THEN " + cValor + @" ELSE 0 END) Cantidad_HEDDF, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHDDF' THEN " + cValor + @" ELSE 0 END) Pago_HEDDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HRDF' THEN " + cValor + @" ELSE 0 END) Cantidad_HRDDF, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHRDF' THEN " + cValor + @" ELSE 0 END) Pago_HRDDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HNDF' THEN " + cValor + @" ELSE 0 END) Cantidad_HENDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PHNDF' THEN " + cValor + @" ELSE 0 END) Pago_HENDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_HRNDF' THEN " + cValor + @" ELSE 0 END) Cantidad_HRNDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PRNDF' THEN " + cValor + @" ELSE 0 END) Pago_HRNDF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASVAC' THEN " + cValor + @" ELSE 0 END) Cantidad_VAC,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_VACT' THEN " + cValor + @" ELSE 0 END) Pago_VAC,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASVACC' THEN " + cValor + @" ELSE 0 END) Cantidad_VACC,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_VACC' THEN " + cValor + @" ELSE 0 END) Pago_VACC,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASPR' THEN " + cValor + @" ELSE 0 END) Cantidad_PR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PRIMAS' THEN " + cValor + @" ELSE 0 END) Pago_PR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PRIMANS' THEN " + cValor + @" ELSE 0 END) PagoNS_PR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_CESAN' THEN " + cValor + @" ELSE 0 END) Pago_CESAN, " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6316) Porcentaje_CESAN,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_INTCESAN' THEN " + cValor + @" ELSE 0 END) Pago_intereses_CESAN,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASINCAP' THEN " + cValor + @" ELSE 0 END) Cantidad_INCAP,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_INCAP' THEN " + cValor + @" ELSE 0 END) Pago_INCAP,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIAS_INCAPROF' THEN " + cValor + @" ELSE 0 END) Cantidad_INCAPROF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_INCAPROF' THEN " + cValor + @" ELSE 0 END) Pago_INCAPROF,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIAS_INCAPLAB' THEN " + cValor + @" ELSE 0 END) Cantidad_INCAPLAB,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_INCAPLAB' THEN " + cValor + @" ELSE 0 END) Pago_INCAPLAB,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASLICMP' THEN " + cValor + @" ELSE 0 END) Cantidad_LICMP,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_LICMP' THEN " + cValor + @" ELSE 0 END) Pago_LICMP,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASLICR' THEN " + cValor + @" ELSE 0 END) Cantidad_LICR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_LICR' THEN " + cValor + @" ELSE 0 END) Pago_LICR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASLICNR' THEN " + cValor + @" ELSE 0 END) Cantidad_LICNR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_BONS' THEN " + cValor + @" ELSE 0 END) BonificacionS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_BONNS' THEN " + cValor + @" ELSE 0 END) BonificacionNS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_AUX' THEN " + cValor + @" ELSE 0 END) Auxilios,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_AUXNS' THEN " + cValor + @" ELSE 0 END) AuxilioNS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASHUELGA' THEN " + cValor + @" ELSE 0 END) Cantidad_HUELGA, 
				    CASE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6319) WHEN 'DETALLE' THEN (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL') ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6319) END DescripcionConcepto,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL' THEN " + cValor + @" ELSE 0 END) ConceptoS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL' THEN " + cValor + @" ELSE 0 END) ConceptoN, 

				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL1') DescripcionConcepto1,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL1' THEN " + cValor + @" ELSE 0 END) ConceptoS1,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL1' THEN " + cValor + @" ELSE 0 END) ConceptoN1, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL2') DescripcionConcepto2,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL2' THEN " + cValor + @" ELSE 0 END) ConceptoS2,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL2' THEN " + cValor + @" ELSE 0 END) ConceptoN2, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL3') DescripcionConcepto3,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL3' THEN " + cValor + @" ELSE 0 END) ConceptoS3,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL3' THEN " + cValor + @" ELSE 0 END) ConceptoN3, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL4') DescripcionConcepto4,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL4' THEN " + cValor + @" ELSE 0 END) ConceptoS4,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL4' THEN " + cValor + @" ELSE 0 END) ConceptoN4, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL5') DescripcionConcepto5,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL5' THEN " + cValor + @" ELSE 0 END) ConceptoS5,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL5' THEN " + cValor + @" ELSE 0 END) ConceptoN5, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL6') DescripcionConcepto6,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL6' THEN " + cValor + @" ELSE 0 END) ConceptoS6,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL6' THEN " + cValor + @" ELSE 0 END) ConceptoN6, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL7') DescripcionConcepto7,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL7' THEN " + cValor + @" ELSE 0 END) ConceptoS7,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL7' THEN " + cValor + @" ELSE 0 END) ConceptoN7, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL8') DescripcionConcepto8,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL8' THEN " + cValor + @" ELSE 0 END) ConceptoS8,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL8' THEN " + cValor + @" ELSE 0 END) ConceptoN8, 
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL9') DescripcionConcepto9,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL9' THEN " + cValor + @" ELSE 0 END) ConceptoS9,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIAL9' THEN " + cValor + @" ELSE 0 END) ConceptoN9,
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL10') DescripcionConcepto10,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL10' THEN " + cValor + @" ELSE 0 END) ConceptoS10,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIA10' THEN " + cValor + @" ELSE 0 END) ConceptoN10,
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL11') DescripcionConcepto11,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL11' THEN " + cValor + @" ELSE 0 END) ConceptoS11,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIA11' THEN " + cValor + @" ELSE 0 END) ConceptoN11,
				    (SELECT COLECCION FROM COLECCION_TH WHERE CODCOLECCION = 'NE_OTROS_SALARIAL12') DescripcionConcepto12,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_SALARIAL12' THEN " + cValor + @" ELSE 0 END) ConceptoS12,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_OTROS_NOSALARIA12' THEN " + cValor + @" ELSE 0 END) ConceptoN12,

					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_COMPO' THEN " + cValor + @" ELSE 0 END) CompensacionO,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_COMPE' THEN " + cValor + @" ELSE 0 END) CompensacionE,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PAGOBONOS' THEN " + cValor + @" ELSE 0 END) PagoS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PAGOBONONS' THEN " + cValor + @" ELSE 0 END) PagoNS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PAGOALIMS' THEN " + cValor + @" ELSE 0 END) PagoAlimentacionS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_PAGOALIMN' THEN " + cValor + @" ELSE 0 END) PagoAlimentacionN_S,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_COMIS' THEN " + cValor + @" ELSE 0 END) Comision,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_TERCEROS' THEN " + cValor + @" ELSE 0 END) PagoTercero,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_ANTIC' THEN " + cValor + @" ELSE 0 END) Anticipo,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DOTAC' THEN " + cValor + @" ELSE 0 END) Dotacion,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_APOYOS' THEN " + cValor + @" ELSE 0 END) ApoyoSost,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_TELETRABAJO' THEN " + cValor + @" ELSE 0 END) Teletrabajo,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_BONIFRETIRO' THEN " + cValor + @" ELSE 0 END) BonifRetiro,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_INDEMNIZA' THEN " + cValor + @" ELSE 0 END) Indemnizacion,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_REINTEGRO' THEN " + cValor + @" ELSE 0 END) Reintegro, 
					" +                Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_SALUD', VDET.CODESQUEMA) PorcentajeSalud, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SALUD' THEN " + cValor + @" ELSE 0 END) Deduccion_SALUD, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_FONDO_PENSION', VDET.CODESQUEMA) PorcentajePension,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_PENSION' THEN " + cValor + @" ELSE 0 END) Deduccion_PENSION,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SP' THEN " + cValor + @" ELSE 0 END) DeduccionSP, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SUB' THEN " + cValor + @" ELSE 0 END) DeduccionSub, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_SINDI', VDET.CODESQUEMA) Porcentaje_SIND,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SINDI' THEN " + cValor + @" ELSE 0 END) Deduccion_SIND,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SAN_PUB' THEN " + cValor + @" ELSE 0 END) SancionPublic,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_SAN_PRIV' THEN " + cValor + @" ELSE 0 END) SancionPriv, " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6318) DescripcionLibranza,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_LIB' THEN " + cValor + @" ELSE 0 END) Deduccion_LIBR,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_PAGOTERCERO' THEN " + cValor + @" ELSE 0 END) PagoTercero_DED, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_ANTICIPO' THEN " + cValor + @" ELSE 0 END) Anticipo_DED, 
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_OTRAS' THEN " + cValor + @" ELSE 0 END) OtraDeduccion,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_PENSIONV' THEN " + cValor + @" ELSE 0 END) PensionVoluntaria,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_RETEFUENTE' THEN " + cValor + @" ELSE 0 END) RetencionFuente,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_AFC' THEN " + cValor + @" ELSE 0 END) AFC,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_COOP' THEN " + cValor + @" ELSE 0 END) Cooperativa,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_EMBF' THEN " + cValor + @" ELSE 0 END) EmbargoFiscal,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_PLANC' THEN " + cValor + @" ELSE 0 END) PlanComplementarios,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_EDUC' THEN " + cValor + @" ELSE 0 END) Educacion,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_RI' THEN " + cValor + @" ELSE 0 END) Reintegro_OTROS,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DED_DEUDA' THEN " + cValor + @" ELSE 0 END) Deuda_OTROS,
                    EMPL.EMAIL EMAIL,
					SUM(CASE CC.CODCOLECCION WHEN 'NE_DIASVACD' THEN " + cValor + @" ELSE 0 END) DiasVacacionesDocentes,
					LIQ.NUMVINCULACION, MAX(VDET.FECHAINI) VDET_FECHAINI, VDET.CODSITUACIONLABORAL CodSituacionLaboral, 
					(Select 'X' From EsquemaGrupoDet_TCL Where CodEsquemaGrupo = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117) And CodEsquema = VDET.CODESQUEMA ) CodEsquema,
                    LIQ.CLASECONCEPTO CLASECONCEPTO
				FROM LIQUIDACION_TCL LIQ ";
            // Single-company joins: concepts must share the row's scheme, collections are inner
            // joined, and EMPRESA_TPP is cross joined and narrowed to the Empresa parameter in the
            // WHERE clause.
            if (esMultiEmpresa.ToUpper().Equals("N"))
                consulta += @"
					INNER JOIN EMPLEADO_TPP EMPL ON LIQ.CODEMPLEADO= EMPL.CODEMPLEADO
					INNER JOIN LIQUIDACIONBASE_TCL LIQB ON LIQ.CODNOMINA = LIQB.CODNOMINA AND LIQ.NUMVINCULACION= LIQB.NUMVINCULACION --AND LIQ.VINCULACIONDET = LIQB.VINCULACIONDET					
					INNER JOIN VINCULACIONDET_TPP VDET ON LIQ.NUMVINCULACION = VDET.NUMVINCULACION AND LIQB.VINCULACIONDET = VDET.VINCULACIONDET AND VDET.CODESQUEMA = LIQ.CODESQUEMA
					INNER JOIN COLECCIONCONCEPTO_TCL CC on LIQ.CODCONCEPTO = CC.CODCONCEPTO and LIQ.CLASECONCEPTO = CC.CLASECONCEPTO
                    INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VDET.CODESQUEMA
					LEFT JOIN BANCO_TH BANC ON LIQB.CODBANCO = BANC.CODBANCO
					LEFT JOIN INFORMACIONBANCARIA_TPP INFBANC ON  BANC.CODBANCO = INFBANC.CODBANCO AND EMPL.CODEMPLEADO = INFBANC.CODEMPLEADO AND LIQB.NUMCUENTA = INFBANC.NUMCUENTA
					LEFT JOIN CUENTATIPO_TPP CTIP ON INFBANC.CODCUENTATIPO = CTIP.CODCUENTATIPO
					LEFT JOIN INFOADICIONAL_TPP INFA ON EMPL.CODEMPLEADO =INFA.CODEMPLEADO AND INFA.CODINFOADICIONALTIPO in ('NETT', 'NESTT', 'NEMET')                
					LEFT JOIN (SELECT CODCIUDAD,T1.CODDEPARTAMENTO,T2.CODPAIS FROM CIUDAD_TH T1 INNER JOIN DEPARTAMENTO_TH T2 ON T1.CODDEPARTAMENTO = T2.CODDEPARTAMENTO) VDETUBI ON VDET.CODCIUDADUBICACIONLABORAL = VDETUBI.CODCIUDAD,
					EMPRESA_TPP EMP 
					INNER JOIN CIUDAD_TH EMPCIU ON EMP.CODCIUDAD = EMPCIU.CODCIUDAD ";
            else
                consulta += @"
					INNER JOIN EMPLEADO_TPP EMPL ON LIQ.CODEMPLEADO= EMPL.CODEMPLEADO
					INNER JOIN LIQUIDACIONBASE_TCL LIQB ON LIQ.CODNOMINA = LIQB.CODNOMINA AND LIQ.NUMVINCULACION= LIQB.NUMVINCULACION --AND LIQ.VINCULACIONDET = LIQB.VINCULACIONDET					
					INNER JOIN VINCULACIONDET_TPP VDET ON LIQ.NUMVINCULACION = VDET.NUMVINCULACION AND LIQB.VINCULACIONDET = VDET.VINCULACIONDET
					INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VDET.CODESQUEMA
					INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VDET.NUMVINCULACION AND V.CODEMPLEADO = VDET.CODEMPLEADO AND LIQ.CODEMPRESA = V.CODEMPRESA
					INNER JOIN EMPRESA_TPP EMP ON EMP.CODEMPRESA = V.CODEMPRESA AND LIQ.CODEMPRESA = EMP.CODEMPRESA
					LEFT JOIN COLECCIONCONCEPTO_TCL CC on LIQ.CODCONCEPTO = CC.CODCONCEPTO AND LIQ.CLASECONCEPTO = CC.CLASECONCEPTO
					LEFT JOIN BANCO_TH BANC ON LIQB.CODBANCO = BANC.CODBANCO
					LEFT JOIN INFORMACIONBANCARIA_TPP INFBANC ON BANC.CODBANCO = INFBANC.CODBANCO AND EMPL.CODEMPLEADO = INFBANC.CODEMPLEADO AND LIQB.NUMCUENTA = INFBANC.NUMCUENTA
					LEFT JOIN CUENTATIPO_TPP CTIP ON INFBANC.CODCUENTATIPO = CTIP.CODCUENTATIPO
					LEFT JOIN INFOADICIONAL_TPP INFA ON EMPL.CODEMPLEADO =INFA.CODEMPLEADO AND INFA.CODINFOADICIONALTIPO in ('NETT', 'NESTT', 'NEMET')
					LEFT JOIN (SELECT CODCIUDAD,T1.CODDEPARTAMENTO,T2.CODPAIS FROM CIUDAD_TH T1 INNER JOIN DEPARTAMENTO_TH T2 ON T1.CODDEPARTAMENTO = T2.CODDEPARTAMENTO) VDETUBI ON VDET.CODCIUDADUBICACIONLABORAL = VDETUBI.CODCIUDAD
					LEFT JOIN CIUDAD_TH EMPCIU ON EMP.CODCIUDAD = EMPCIU.CODCIUDAD ";
            // Filters shared by both join sets. The left join on collections still drops rows
            // without one, since CODCOLECCION must match NE_%. Periodo goes through NombreParam
            // here and through CrearParam in the Sueldo expression; both keep the name Periodo for
            // the one ValorParam call in Ejecutar.
            consulta += @"
				WHERE LIQ.CODNOMINA LIKE " + Motor.NombreParam("Periodo") + @"  
                    AND EGD.CODESQUEMAGRUPO =" + Motor.CrearParam(dbCommand, "EsquemaGrupo") + @"
					AND EXISTS (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = LIQ.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dbCommand, "GrupoProcedencia") + @" )
					AND EXISTS (Select * from ProcesoLiquidacion_TCL Lb Where Lb.CodNomina= LIQ.CodNomina And Lb.Estado in (" + estadosLiq + @") ) 
					AND CC.CODCOLECCION Like 'NE_%'
					AND EMP.CODEMPRESA= " + Motor.CrearParam(dbCommand, "Empresa") + @" 
				GROUP BY LIQ.CODEMPLEADO, LIQ.NUMVINCULACION, 
					EMP.CODEMPRESA, EMP.CODPAIS, EMPCIU.CODDEPARTAMENTO, EMP.CODCIUDAD, EMP.CODPAIS, EMP.EMPRESA, EMP.NITEMPRESA, EMP.DIGITOVERIFICACION, EMP.DIRECCION,
					INFA.CODINFOADICIONALTIPO, INFA.VALOR,
					VDET.CODGRUPORIESGO, VDET.CODNIVELCONTRATACION, VDET.CODVINCULACIONTIPO, VDET.BASICOENCARGO, VDET.BASICO, VDET.CODESQUEMA, VDET.CODFRECUENCIA, VDET.CODSITUACIONLABORAL, 
					EMPL.CODTIPODOCUMENTO, EMPL.NUMDOCUMENTO, EMPL.APELLIDO1, EMPL.APELLIDO2, EMPL.NOMBRE1, EMPL.NOMBRE2, EMPL.DIRECCION, 
					VDETUBI.CODPAIS, VDETUBI.CODDEPARTAMENTO, VDETUBI.CODCIUDAD, 
					INFBANC.CODCUENTATIPO, BANC.BANCO,  CTIP.CUENTATIPO, LIQB.NUMCUENTA, EMPL.EMAIL,LIQ.CLASECONCEPTO
				ORDER BY LIQ.NUMVINCULACION ASC";
            return consulta;
        }

        /// <summary>
        /// Returns one row per vinculación with the earliest start and latest end of taken
        /// vacations overlapping the period: starting in it, ending in it or spanning its first
        /// day. Example: Feb 25 to Mar 5 is kept for March because it ends inside it. Rows ending
        /// before they start are ignored.
        /// </summary>
        private DataTable ObtenerDatosVacacionesTomadas(DateTime fechaIni, DateTime fechaFin)
        {

            DataSet ds = new DataSet();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" Select NumVinculacion, Min(FechaIni) FechaIni, Max(FechaFin) FechaFin
					From VacacionesTomadas_TCL
					Where ( FechaIni Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @" Or FechaFin Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @" Or " + Motor.Sql.Fecha(fechaIni) + @" Between FechaIni And FechaFin )  And FechaFin >= FechaIni  Group By NumVinculacion";
                dbCommand.CommandTimeout = 1000;
                cnBD.Open();
                IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                Motor.CargarDatos(ds, da, "Vacaciones");
                dbCommand.Dispose();
                cnBD.Close();
            }
            return ds.Tables["Vacaciones"];
        }


        /// <summary>
        /// Same overlap rule and grouping as the taken vacations, read from
        /// VacacionesAplazadasDet_tcl; a row here makes Ejecutar leave that vinculación's vacation
        /// strings empty.
        /// </summary>
        private DataTable ObtenerDatosVacacionesAplazadas(DateTime fechaIni, DateTime fechaFin)
        {
            DataSet ds = new DataSet();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" Select NumVinculacion, Min(FechaIni) FechaIni, Max(FechaFin) FechaFin
					From VacacionesAplazadasDet_tcl
					Where ( FechaIni Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @" Or FechaFin Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @" Or " + Motor.Sql.Fecha(fechaIni) + @" Between FechaIni And FechaFin )  And FechaFin >= FechaIni  And FechaFin >= FechaIni  Group By NumVinculacion";
                dbCommand.CommandTimeout = 1000;
                cnBD.Open();
                IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                Motor.CargarDatos(ds, da, "VacacionesAplazadas");
                dbCommand.Dispose();
                cnBD.Close();
            }
            return ds.Tables["VacacionesAplazadas"];
        }

        /// <summary>
        /// Writes the consecutive as text to the setting the starting number was read from (6384
        /// or 9103). Any error returns false instead of throwing.
        /// </summary>
        private bool ActualizarConfiguracion(long consecutivo, int codConfiguracion)
        {
            try
            {
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Update Configuracion_TH Set Configuracion = '" + consecutivo.ToString() + @"' Where CodConfiguracion = " + codConfiguracion.ToString() + @" ";
                    dbCommand.CommandTimeout = 1000;
                    Motor.EjecutarNoQuery(dbCommand);
                    return true;
                }
            }
            catch (Exception ex) { return false; }
        }

        /// <summary>
        /// Loads the NEVacDocentes list rows whose Valor1 equals the period year; Ejecutar reads
        /// the values of row 0 from its third column on.
        /// </summary>
        private DataTable ObtenerDatosListaValor(DateTime fechaPeriodo)
        {
            DataSet ds = new DataSet();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" Select * From ListaValor_TH Where CodListaValor = 'NEVacDocentes' And Valor1 = '" + fechaPeriodo.Year.ToString() + @"' ";
                dbCommand.CommandTimeout = 1000;
                cnBD.Open();
                IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                Motor.CargarDatos(ds, da, "ListaValor");
                dbCommand.Dispose();
                cnBD.Close();
            }
            return ds.Tables["ListaValor"];
        }

        /// <summary>
        /// Reads NE_DEV_HRS_POR aliases: CODENTRADA 1 to 7 select the HED, HEN, HRN, HEDDF, HRDDF,
        /// HENDF and HRNDF percentage, and CODSALIDA gives its value. Other codes are ignored, and
        /// a later row for the same code overwrites an earlier one.
        /// </summary>
        private void ObtenerValoresPorcentajeHoras(out int porcentajeHED, out int porcentajeHEN, out int porcentajeHRN
            , out int porcentajeHEDDF, out int porcentajeHRDDF, out int porcentajeHENDF, out int porcentajeHRNDF)
        {
            var cultureEs = new System.Globalization.CultureInfo("es-CO");
            porcentajeHED = 0;
            porcentajeHEN = 0;
            porcentajeHRN = 0;
            porcentajeHEDDF = 0;
            porcentajeHRDDF = 0;
            porcentajeHENDF = 0;
            porcentajeHRNDF = 0;
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" SELECT CODENTRADA, CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO ='NE_DEV_HRS_POR'";
                dbCommand.CommandTimeout = 1000;
                cnBD.Open();


                using (IDataReader dr = dbCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        try
                        {
                            string sCodeTemp = dr["CODSALIDA"].ToString();
                            int s = 0;
                            // Drops the decimals before converting, e.g. 25.00 or 25,00 becomes
                            // 25. A separator at position 0 keeps the whole text, whose conversion
                            // fails and leaves that percentage as it was.
                            if (sCodeTemp.Contains(".")) s = sCodeTemp.IndexOf(".");
                            else if (sCodeTemp.Contains(",")) s = sCodeTemp.IndexOf(",");
                            sCodeTemp = (s > 0 ? sCodeTemp.Substring(0, s) : sCodeTemp);

                            if (dr["CODENTRADA"].ToString() == "1") porcentajeHED = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "2") porcentajeHEN = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "3") porcentajeHRN = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "4") porcentajeHEDDF = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "5") porcentajeHRDDF = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "6") porcentajeHENDF = Convert.ToInt32(sCodeTemp);
                            else if (dr["CODENTRADA"].ToString() == "7") porcentajeHRNDF = Convert.ToInt32(sCodeTemp);

                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                cnBD.Close();
            }
        }

        /// <summary>
        /// Returns the largest value of the concept from CONFIGURACION_FRH(6317) for the
        /// vinculación in payroll codes matching the period pattern; Ejecutar writes its absolute
        /// value as the subsistence percentage.
        /// </summary>
        private DataTable ObtenerPorcentajeSub(String periodo, String numVinculacion)
        {
            DataSet ds = new DataSet();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" SELECT NUMVINCULACION, MAX(VALOR) VALOR
					FROM LIQUIDACION_TCL
					WHERE CODNOMINA LIKE " + Motor.CrearParam(dbCommand, "Periodo") + @" AND CODCONCEPTO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6317)  AND NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion") + " Group By NumVinculacion";
                dbCommand.CommandTimeout = 1000;
                Motor.ValorParam(dbCommand, "Periodo", periodo);
                Motor.ValorParam(dbCommand, "NumVinculacion", numVinculacion);
                cnBD.Open();
                IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                Motor.CargarDatos(ds, da, "LiquidacionesSub");
                dbCommand.Dispose();
                cnBD.Close();
            }
            return ds.Tables["LiquidacionesSub"];
        }

        /// <summary>
        /// Returns, for one vinculación, the earliest start and latest end per subtype of absences
        /// whose ESTADO is not A and that overlap the period, with the subtype mapped through
        /// NE_TIPO_INCAP and rows ordered by start. fechaFin arrives as the day after the period,
        /// so an absence starting on the last day is kept.
        /// </summary>
        private DataTable ObtenerIncapacidades(DateTime fechaIni, DateTime fechaFin, String numVinculacion, String tipoIncap
            , String subTipoIncap, String subTipoIncapProf, String subTipoIncapLaboral)
        {
            var subAusAll = subTipoIncap + "," + subTipoIncapProf + "," + subTipoIncapLaboral;
            // Removes one empty entry in the middle, so a,,c becomes a,c. Commas left at the
            // ends are then trimmed, so a,, becomes a.
            subAusAll = subAusAll.Replace(",,", ",");
            // With all three lists empty the text ,, becomes , and then nothing, so no query runs
            // and an empty table is returned.
            subAusAll = subAusAll.Trim(',');

            if (!string.IsNullOrWhiteSpace(tipoIncap) && !string.IsNullOrWhiteSpace(subAusAll))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Select NumVinculacion, Min(FECHAINICIO) FechaIni, Max(FechaFin) FechaFin, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('NE_TIPO_INCAP', CodAusenciaSubTipo) CodAusenciaSubTipo
						From AUSENCIA_TSS Where FECHAINICIO < " + Motor.Sql.Fecha(fechaFin) + @" AND FechaFin >= " + Motor.Sql.Fecha(fechaIni) + @" And FechaFin >= FECHAINICIO  And CodAusenciaTipo in (" + tipoIncap + @")  And CodAusenciaSubTipo in (" + subAusAll + @")  And NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") + @" And ESTADO <> 'A' Group By NumVinculacion, CodAusenciaSubTipo  Order By FechaIni ";
                    dbCommand.CommandTimeout = 1000;
                    Motor.ValorParam(dbCommand, "NumVinculacion", numVinculacion);
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "Incapacidades");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["Incapacidades"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Settings 6322 and 6323 give the absence type and subtype lists for this licence kind;
        /// either one empty returns a columnless DataTable, which Ejecutar leaves without a primary
        /// key. Otherwise each row holds a vinculación's earliest start and latest end among
        /// matching absences overlapping the period.
        /// </summary>
        private DataTable ObtenerLicenciasMP(DateTime fechaIni, DateTime fechaFin)
        {
            var codConfigAliasTipoA = Motor.LeerConfiguracion(6322, "");
            var codConfigAliasSubTipoA = Motor.LeerConfiguracion(6323, "");

            if (!string.IsNullOrWhiteSpace(codConfigAliasTipoA) && !string.IsNullOrWhiteSpace(codConfigAliasSubTipoA))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Select NumVinculacion, Min(FECHAINICIO) FechaIni, Max(FechaFin) FechaFin
						From AUSENCIA_TSS Where FECHAINICIO < " + Motor.Sql.Fecha(fechaFin) + @" AND FechaFin >= " + Motor.Sql.Fecha(fechaIni) + @" And FechaFin >= FECHAINICIO  And CodAusenciaTipo in (" + codConfigAliasTipoA + @")  And CodAusenciaSubTipo in (" + codConfigAliasSubTipoA + @")  And ESTADO <> 'A' Group By NumVinculacion ";
                    dbCommand.CommandTimeout = 1000;
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "LicenciasMP");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["LicenciasMP"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Same query as ObtenerLicenciasMP, with the type and subtype lists from settings 6324 and
        /// 6325.
        /// </summary>
        private DataTable ObtenerLicenciaR(DateTime fechaIni, DateTime fechaFin)
        {
            var codConfigAliasTipoA = Motor.LeerConfiguracion(6324, "");
            var codConfigAliasSubTipoA = Motor.LeerConfiguracion(6325, "");

            if (!string.IsNullOrWhiteSpace(codConfigAliasTipoA) && !string.IsNullOrWhiteSpace(codConfigAliasSubTipoA))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Select NumVinculacion, Min(FECHAINICIO) FechaIni, Max(FechaFin) FechaFin
						From AUSENCIA_TSS Where FECHAINICIO < " + Motor.Sql.Fecha(fechaFin) + @" AND FechaFin >= " + Motor.Sql.Fecha(fechaIni) + @" And FechaFin >= FECHAINICIO  And CodAusenciaTipo in (" + codConfigAliasTipoA + @")  And CodAusenciaSubTipo in (" + codConfigAliasSubTipoA + @")  And ESTADO <> 'A' Group By NumVinculacion ";
                    dbCommand.CommandTimeout = 1000;
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "LicenciaR");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["LicenciaR"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Same query with settings 6326 and 6327; its rows are the first date source for the
        /// non-paid licence fields.
        /// </summary>
        private DataTable ObtenerLicenciaNR(DateTime fechaIni, DateTime fechaFin)
        {
            var codConfigAliasTipoA = Motor.LeerConfiguracion(6326, "");
            var codConfigAliasSubTipoA = Motor.LeerConfiguracion(6327, "");

            if (!string.IsNullOrWhiteSpace(codConfigAliasTipoA) && !string.IsNullOrWhiteSpace(codConfigAliasSubTipoA))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Select NumVinculacion, Min(FECHAINICIO) FechaIni, Max(FechaFin) FechaFin
						From AUSENCIA_TSS Where FECHAINICIO < " + Motor.Sql.Fecha(fechaFin) + @" AND FechaFin >= " + Motor.Sql.Fecha(fechaIni) + @" And FechaFin >= FECHAINICIO  And CodAusenciaTipo in (" + codConfigAliasTipoA + @")  And CodAusenciaSubTipo in (" + codConfigAliasSubTipoA + @")  And ESTADO <> 'A' Group By NumVinculacion ";
                    dbCommand.CommandTimeout = 1000;
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "LicenciaNR");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["LicenciaNR"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Returns FechaIni and FechaFin of the vinculación's detail segments in the given labour
        /// situations that overlap the period, including an open segment that starts on or before
        /// the period end; rows are ordered by start. An empty vinculación or situation list
        /// returns a columnless table with no rows.
        /// </summary>
        private DataTable ObtenerVinculacionLicenciaNR(DateTime fechaIni, DateTime fechaFin, String numVinculacion, String codSituacionLaboral)
        {
            if (!string.IsNullOrWhiteSpace(numVinculacion) && !string.IsNullOrWhiteSpace(codSituacionLaboral))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
						@"Select FechaIni, FechaFin  
						From VinculacionDet_TPP
						Where NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") + @" And CodSituacionLaboral in (" + codSituacionLaboral + @") And (  ( FechaFin Is Not Null And (( " + Motor.Sql.Fecha(fechaIni) + @" Between FechaIni And FechaFin) Or (" + Motor.Sql.Fecha(fechaFin) + @" Between FechaIni And FechaFin)  Or ( FechaIni Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @")  Or ( FechaFin Between " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin) + @") ))  Or  ( FechaFin Is Null And FechaIni <= " + Motor.Sql.Fecha(fechaFin) + @" )  )  Order By FechaIni ";
                    dbCommand.CommandTimeout = 1000;
                    Motor.ValorParam(dbCommand, "NumVinculacion", numVinculacion);
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "VinLicNR");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["VinLicNR"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Same query with settings 6328 and 6329, used for the strike fields.
        /// </summary>
        private DataTable ObtenerLicenciaHuelga(DateTime fechaIni, DateTime fechaFin)
        {
            var codConfigAliasTipoA = Motor.LeerConfiguracion(6328, "");
            var codConfigAliasSubTipoA = Motor.LeerConfiguracion(6329, "");

            if (!string.IsNullOrWhiteSpace(codConfigAliasTipoA) && !string.IsNullOrWhiteSpace(codConfigAliasSubTipoA))
            {
                DataSet ds = new DataSet();
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = @" Select NumVinculacion, Min(FECHAINICIO) FechaIni, Max(FechaFin) FechaFin
						From AUSENCIA_TSS Where FECHAINICIO < " + Motor.Sql.Fecha(fechaFin) + @" AND FechaFin >= " + Motor.Sql.Fecha(fechaIni) + @" And FechaFin >= FECHAINICIO  And CodAusenciaTipo in (" + codConfigAliasTipoA + @")  And CodAusenciaSubTipo in (" + codConfigAliasSubTipoA + @")  And ESTADO <> 'A' Group By NumVinculacion ";
                    dbCommand.CommandTimeout = 1000;
                    cnBD.Open();
                    IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                    Motor.CargarDatos(ds, da, "LicenciaHuelga");
                    dbCommand.Dispose();
                    cnBD.Close();
                }
                return ds.Tables["LicenciaHuelga"];
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Fills the five incapacity strings from one absence row: dates clamped to the period as
        /// yyyy-MM-dd, the mapped subtype, and the caller's quantity and payment, rounded. A null
        /// row leaves all five empty. Example: Feb 27 to Mar 4, generating March, gives 2024-03-01
        /// and 2024-03-04.
        /// </summary>
        private void RecorrerIncapacidad(DataRow item, DateTime fechaPeriodoIni, DateTime fechaPeriodoFin, int cantidad, decimal pago
            , out string sFechaInicio, out string sFechaFin, out string sCantidad, out string sTipoIncapacidad, out string sPagoIncapacidad)
        {
            sFechaInicio = "";
            sFechaFin = "";
            sCantidad = "";
            sTipoIncapacidad = "";
            sPagoIncapacidad = "";

            try
            {
                if (item != null)
                {
                    try
                    {
                        DateTime itemFechaInicio = Convert.ToDateTime(item["FechaIni"]);
                        sFechaInicio = (itemFechaInicio > fechaPeriodoIni ? itemFechaInicio.ToString("yyyy-MM-dd") : fechaPeriodoIni.ToString("yyyy-MM-dd"));
                    }
                    catch (Exception ex)
                    {
                        // sFechaInicio is still empty at this point, so the result is just the
                        // period start.
                        sFechaInicio = sFechaInicio + fechaPeriodoIni.ToString("yyyy-MM-dd");
                    }

                    try
                    {
                        DateTime itemFechaFin = Convert.ToDateTime(item["FechaFin"]);
                        sFechaFin = (itemFechaFin > fechaPeriodoFin ? fechaPeriodoFin.ToString("yyyy-MM-dd") : itemFechaFin.ToString("yyyy-MM-dd"));
                    }
                    catch (Exception ex)
                    {
                        sFechaFin = fechaPeriodoFin.ToString("yyyy-MM-dd");
                    }

                    sCantidad = cantidad.ToString();
                    try
                    {
                        sTipoIncapacidad = item["CodAusenciaSubTipo"].ToString();
                    }
                    catch (Exception ex)
                    {
                        sTipoIncapacidad = "";
                    }

                    sPagoIncapacidad = String.Format("{0:0}", pago);
                }
            }
            catch (Exception ex)
            {
                sFechaInicio = "";
                sFechaFin = "";
                sCantidad = "";
                sTipoIncapacidad = "";
                sPagoIncapacidad = "";
            }
        }

        /// <summary>
        /// Fills start and end from the vacation row clamped to the period, and the day count from
        /// ObtenerCantidadDias for the vinculación. A null row leaves all three empty, and any
        /// failure resets them to empty.
        /// </summary>
        private void RecorrerVacaciones(DataRow drVacante, DateTime fechaPeriodoIni, DateTime fechaPeriodoFin, int cantidad
            , out string sFechaInicio, out string sFechaFin, out string sCantidad
            , string esMultiEmpresa, string estadosLiq, string grupoProcedencia, string numVinculacion, string codEmpresa)
        {
            sFechaInicio = "";
            sFechaFin = "";
            sCantidad = "";
            try
            {
                if (drVacante != null)
                {
                    decimal cantidadTemp;

                    try
                    {
                        DateTime fechaVacIni = Convert.ToDateTime(drVacante["FechaIni"]);
                        sFechaInicio = (fechaVacIni > fechaPeriodoIni ? fechaVacIni.ToString("yyyy-MM-dd") : fechaPeriodoIni.ToString("yyyy-MM-dd"));
                    }
                    catch (Exception ex)
                    {
                        sFechaInicio = sFechaInicio + fechaPeriodoIni.ToString("yyyy-MM-dd");
                    }

                    try
                    {
                        DateTime fechaVacFin = Convert.ToDateTime(drVacante["FechaFin"]);
                        sFechaFin = (fechaVacFin > fechaPeriodoFin ? fechaPeriodoFin.ToString("yyyy-MM-dd") : fechaVacFin.ToString("yyyy-MM-dd"));
                    }
                    catch (Exception ex)
                    {
                        sFechaFin = fechaPeriodoFin.ToString("yyyy-MM-dd");
                    }

                    cantidadTemp = ObtenerCantidadDias(esMultiEmpresa, estadosLiq, fechaPeriodoIni, fechaPeriodoFin, grupoProcedencia,
                        numVinculacion, codEmpresa);

                    // Convert.ToInt32 rounds the decimal to the nearest whole number with ties to
                    // even, e.g. 2.5 gives 2 and 3.5 gives 4.
                    sCantidad = Convert.ToInt32(cantidadTemp).ToString();
                }
            }
            catch (Exception ex)
            {
                sFechaInicio = "";
                sFechaFin = "";
                sCantidad = "";
            }
        }

        /// <summary>
        /// Sums NE_DEV_DIASVAC for the vinculación over liquidation lines whose FECHAINI falls
        /// within the period, in the allowed procedencia group and payroll states. Any exception
        /// gives 0.
        /// </summary>
        private decimal ObtenerCantidadDias(String esMultiEmpresa, String estadosLiq, DateTime fechaIni, DateTime fechaFin
            , String grupoProcedencia, String numVinculacion, string codEmpresa)
        {
            decimal cantidad = 0;
            try
            {
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
						@"SELECT SUM(CASE CC.CODCOLECCION WHEN 'NE_DEV_DIASVAC' THEN (LIQ.VALOR * CC.SIGNO) ELSE 0 END) Cantidad_VAC
							FROM LIQUIDACION_TCL LIQ 
							INNER JOIN COLECCIONCONCEPTO_TCL CC on LIQ.CODCONCEPTO = CC.CODCONCEPTO and LIQ.CLASECONCEPTO = CC.CLASECONCEPTO 
							WHERE LIQ.NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion") + @"  
								AND EXISTS (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = LIQ.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dbCommand, "GrupoProcedencia") + @" )
								AND EXISTS (Select * from ProcesoLiquidacion_TCL Lb Where Lb.CodNomina= LIQ.CodNomina And Lb.Estado in (" + estadosLiq + @") ) 
								AND CC.CODCOLECCION = 'NE_DEV_DIASVAC' 
								AND LIQ.FECHAINI BETWEEN " + Motor.Sql.Fecha(fechaIni) + @" And " + Motor.Sql.Fecha(fechaFin);

                    // Only "S", in any case, adds the company filter.
                    if (esMultiEmpresa.ToUpper().Equals("S"))
                    {
						dbCommand.CommandText = dbCommand.CommandText + " AND LIQ.CODEMPRESA= " + Motor.CrearParam(dbCommand, "Empresa");
                        Motor.ValorParam(dbCommand, "Empresa", codEmpresa);
                    }

                    Motor.ValorParam(dbCommand, "NumVinculacion", numVinculacion);
                    Motor.ValorParam(dbCommand, "GrupoProcedencia", grupoProcedencia);

                    dbCommand.CommandTimeout = 2000;
                    cantidad = Convert.ToDecimal(Motor.LeerEscalar(dbCommand, 0));
                    dbCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                cantidad = 0;
            }
            return cantidad;
        }

        /// <summary>
        /// Returns the smallest NumVinculacion of the worker with CODVINCULACIONESTADO 1, or 0 on
        /// any failure.
        /// </summary>
        private decimal ObtieneMinimaVinculacionActual(decimal dCodEmpleado)
        {
            decimal cantidad = 0;
            try
            {
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
						@"Select min(NumVinculacion) from Vinculacion_TPP where CodEmpleado = " + Motor.CrearParam(dbCommand, "CodEmpleado") + " AND CODVINCULACIONESTADO = 1";

                    Motor.ValorParam(dbCommand, "CodEmpleado", dCodEmpleado);
                    dbCommand.CommandTimeout = 1000;
                    cantidad = Convert.ToDecimal(Motor.LeerEscalar(dbCommand, 0));
                    dbCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                cantidad = 0;
            }
            return cantidad;
        }

        /// <summary>
        /// Returns the largest value of the concept from CONFIGURACION_FRH(6392) under the scheme
        /// from CONFIGURACION_FRH(6391) for the vinculación and period; a row here overrides the
        /// health percentage alias in Ejecutar.
        /// </summary>
        private DataTable ObtenerVariacionPorcentajeSalud(String periodo, String numVinculacion)
        {
            DataSet ds = new DataSet();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = @" SELECT NUMVINCULACION, MAX(VALOR) VALOR
					FROM LIQUIDACION_TCL
					WHERE CODNOMINA LIKE " + Motor.CrearParam(dbCommand, "Periodo") + @" AND CODCONCEPTO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6392)  AND CODESQUEMA = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6391)  AND NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion") + " Group By NumVinculacion";
                dbCommand.CommandTimeout = 1000;
                Motor.ValorParam(dbCommand, "Periodo", periodo);
                Motor.ValorParam(dbCommand, "NumVinculacion", numVinculacion);
                cnBD.Open();
                IDbDataAdapter da = Motor.CrearDataAdapter(dbCommand);
                Motor.CargarDatos(ds, da, "VariacionPorSalud");
                dbCommand.Dispose();
                cnBD.Close();
            }
            return ds.Tables["VariacionPorSalud"];
        }
        public long AsignarConsecutivoNI(String periodo, long consecutivoConfiguracion)
        {
            int cons_liq;
            try
            {
                // Single quotes in the period are doubled before it is placed in the filter text,
                // so a ' becomes ''.
                var periodoSql = (periodo ?? "").Replace("'", "''");
                var MinCons = Convert.ToInt32(Motor.LeerEscalar("MIN(consecutivo)", "nominaelectmaestra_tcl", "periodo='" + periodoSql + "' AND tipoNominaH = 1", 0));
                var MaxCons = Convert.ToInt32(Motor.LeerEscalar("MAX(consecutivo)", "nominaelectmaestra_tcl", "periodo='" + periodoSql + "' AND tipoNominaH = 1", 0));
                var MaxConsActual = Convert.ToInt32(Motor.LeerEscalar("MAX(consecutivo)", "nominaelectmaestra_tcl", "", 0));

                cons_liq = MinCons == 0 ? (MaxCons == 0 ? MaxConsActual : (MaxCons == MaxConsActual ? MaxCons : MaxConsActual)) : (MinCons - 1);
            }
            catch (Exception ex)
            {
                cons_liq = 0;
            }
            // A result of 0 or less, such as a period minimum of 1 or any failure, keeps the
            // configured value.
            return cons_liq > 0 ? cons_liq : consecutivoConfiguracion;
        }
        /// <summary>
        /// Splits a line on ; into a one-row table whose string columns are named Column1, Column2
        /// and so on. Example: a;b; gives three columns holding a, b and an empty string. A field
        /// that itself contains ; is split as well.
        /// </summary>
        public static DataTable InsertDataIntoDataTable(StringBuilder sb)
        {
            string[] values = sb.ToString().Split(';');
            DataTable table = new DataTable();

            for (int i = 0; i < values.Length; i++)
            {
                table.Columns.Add($"Column{i + 1}", typeof(string));
            }

            DataRow row = table.NewRow();

            for (int i = 0; i < values.Length; i++)
            {
                row[i] = values[i];
            }

            table.Rows.Add(row);

            return table;
        }

        #endregion Private Methods
    }
}

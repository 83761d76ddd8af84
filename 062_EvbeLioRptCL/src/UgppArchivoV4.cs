/*
 * Builds a semicolon-delimited report of per-employee, per-month payroll data, with extra columns
 * for payment groups, and records the request's progress state as it goes. Ejecutar reads its
 * period and filter values from the XML stored by Inicializar, then writes a title row, a company
 * row, five header rows and one line per year/month/employee key. It merges two result sets sorted
 * by that key in a single pass. drDetalle supplies the fixed employee fields, and
 * drDetalleValores2 supplies pivoted payment values that fill placeholders in a per-line column
 * template. A separate run of the payment query first collects the distinct groups and accounts
 * used to build the headers. The first row of each merged reader is read on a background Task and
 * awaited before the merge starts.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Text;
using System.Xml;
using System.Threading.Tasks;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Keeps connections, readers and flags in fields that Ejecutar and its two helper methods
    /// share, so an instance handles one generation at a time. Inicializar must run before
    /// Ejecutar, because Ejecutar reads the parameter XML, the request code and the output options
    /// that Inicializar stores.
    /// </summary>
    public class UgppArchivoV4 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Every output row goes through this helper. inicializarGeneracionArchivo is called before
        /// the first write, EscribirLinea is called for each row, and TerminarGeneracionArchivo and
        /// then InsertarArchivoPlano are called after the last row.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Serves the company query, the collection query and the header-building payment query one
        /// after another. Each of their readers is closed or disposed before the next one opens on
        /// this connection.
        /// </summary>
        private IDbConnection cnBD1;
        /// <summary>
        /// Dedicated to drDetalle, whose reader stays open and is advanced row by row through the
        /// whole merge.
        /// </summary>
        private IDbConnection cnBD2;
        /// <summary>
        /// Dedicated to drDetalleValores2, which is read in step with drDetalle. It needs a
        /// connection of its own because both readers stay open at the same time, while cnBD1 also
        /// runs the header query.
        /// </summary>
        private IDbConnection cnBD3;
        /// <summary>
        /// Moves CodPeticion through the Proceso, Terminado and Error states. The constructor
        /// creates one instance and Inicializar replaces it.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Parsed again on each ResultadoParametro call. It stays empty until Inicializar sets it.
        /// </summary>
        private string sParamXML = "";
        private int iFila;
        private StringBuilder sbLinea;
        /// <summary>
        /// Request code passed to every CambiarEstado call and to InsertarArchivoPlano, so the
        /// state changes and the stored file refer to the same request.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the company row and each employee row pass through
        /// ReemplazarCaracteresEspeciales before they are written. The first title row always does,
        /// whatever this flag holds.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        private string sAniomes;
        private string sCompararFecha;
        /// <summary>
        /// Detail reader sorted by year, month and employee. A background Task performs its first
        /// Read, and the merge loop performs every later Read.
        /// </summary>
        private IDataReader drDetalle;
        /// <summary>
        /// Used only to collect the distinct payment groups and their accounts for the headers. It
        /// is the same object as the local reader in the using block that disposes it.
        /// </summary>
        private IDataReader drDetalleValores;
        /// <summary>
        /// Second reader over the same payment query. The merge advances it in step with drDetalle,
        /// and a background Task performs its first Read.
        /// </summary>
        private IDataReader drDetalleValores2;
        /// <summary>
        /// Set by EjecutarDetalleValores2Async and read only after Task.WaitAll. The merge clears
        /// it when the reader runs out of rows, which stops all further filling of payment columns.
        /// </summary>
        private bool bDetalleValores2HayDatos = false;
        /// <summary>
        /// Set by EjecutarDetalleAsync to the result of the first Read, and read once after
        /// Task.WaitAll to decide whether the merge loop runs at all.
        /// </summary>
        private bool bDetalleHayDatos = false;

        /// <summary>
        /// Creates the report helpers with the engine held by BaseBD. No connection opens here;
        /// Ejecutar opens its own.
        /// </summary>
        public UgppArchivoV4(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            iFila = 0;
        }

        /// <summary>
        /// Ignores its argument and runs the whole generation, so the report can be started through
        /// a callback that takes an object.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation. It opens three connections, parses the period, writes the
        /// title and company rows, loads the collection hierarchy and starts the detail and payment
        /// readers. It then builds the headers from a third payment read, merges detail and payment
        /// rows into one line per key, and finishes by storing the file. Any exception is caught:
        /// it is logged, the request is marked Error with the exception text, and nothing is
        /// rethrown. The connections are closed in finally either way.
        /// </summary>
        public void Ejecutar()
        {
            // Every field, the last one included, is followed by this separator, so each row ends
            // with a semicolon.
            string psDelimitador = ";";
            // lsTP holds the distinct child types under UGPPV2 in code order. lsTPGrupo holds the
            // distinct grandchild groups with their parent code in codpadre. Both are filled from
            // a single query.
            List<ColeccionConcepto> lsTP = new List<ColeccionConcepto>();
            List<ColeccionConcepto> lsTPGrupo = new List<ColeccionConcepto>();

            // All three connections open before the try block, so an open failure here escapes
            // Ejecutar without a state change. After this point, finally closes any connection
            // still open.
            cnBD1 = Motor.CrearConnection();
            cnBD2 = Motor.CrearConnection();
            cnBD3 = Motor.CrearConnection();
            cnBD1.Open();
            cnBD2.Open();
            cnBD3.Open();

            try
            {
                string sPeriodo, sPeriodo2;

                // Parameters 0 and 1 are the start and end periods, used as text. The first four
                // characters give the year and characters five and six give the month.
                sPeriodo = ResultadoParametro(0).ToString();
                sPeriodo2 = ResultadoParametro(1).ToString();
                // Example: "202403" becomes 2024-03-01. If the text is shorter than four
                // characters the current year is used, and if it is shorter than six the current
                // month is used, so "2024" gives day 1 of the current month in 2024.
                DateTime dtPeriodoIni = new DateTime(sPeriodo.Length >= 4 ? Convert.ToInt32(sPeriodo.Substring(0, 4)) : DateTime.Now.Year, sPeriodo.Length >= 6 ? Convert.ToInt32(sPeriodo.Substring(4, 2)) : DateTime.Now.Month, 1);
                DateTime dtPeriodoFin = new DateTime(sPeriodo2.Length >= 4 ? Convert.ToInt32(sPeriodo2.Substring(0, 4)) : DateTime.Now.Year, sPeriodo2.Length >= 6 ? Convert.ToInt32(sPeriodo2.Substring(4, 2)) : DateTime.Now.Month, 1);
                // Moves the end date to the last day of its month. "202402" becomes 2024-02-29
                // because DaysInMonth accounts for leap years. This date then serves as the
                // inclusive upper bound for L.FECHA.
                dtPeriodoFin = new DateTime(dtPeriodoFin.Year, dtPeriodoFin.Month, DateTime.DaysInMonth(dtPeriodoFin.Year, dtPeriodoFin.Month));

                // Called before any EscribirLinea, so every row written below, headers included,
                // belongs to this generation.
                prcHerramientas.inicializarGeneracionArchivo("UgppArchivoV2", "UGPP", bArchivoBase);

                // First row: nine title fields for the company block. It always goes through
                // special-character replacement, unlike the data rows, which depend on
                // bCterEspeciales.
                sbLinea = new StringBuilder();
                sbLinea.Append("TIPO DOCUMENTO APORTANTE" + psDelimitador);
                sbLinea.Append("NÚMERO DEL DOCUMENTO DEL APORTANTE" + psDelimitador);
                sbLinea.Append("RAZÓN SOCIAL" + psDelimitador);
                sbLinea.Append("NATURALEZA JURÍDICA" + psDelimitador);
                sbLinea.Append("TIPO DE APORTANTE" + psDelimitador);
                sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                sbLinea.Append("SUJETO PASIVO DEL IMPUESTO SOBRE LA RENTA PARA LA EQUIDAD CREE" + psDelimitador);
                sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                using (IDbCommand cmdAportante = Motor.CrearCommand(cnBD1))
                {
                    // Reads company code 1. The document type 'NI', contributor type 1 and 'NO'
                    // are literals in the query, so only the tax number, name and legal nature
                    // come from the table.
                    cmdAportante.CommandText = @"
                            SELECT  'NI' TIPODOCUMENTO, 
                                    P.NITPERSONAJURIDICA NUMERODOCUMENTO,
                                    PERSONAJURIDICA RAZONSOCIAL,
                                    P.CODNATURALEZAJURIDICA NATURALEZAJURIDICA,
                                    1 TIPOAPORTANTE,
                                    'NO' CREE
                            FROM PERSONAJURIDICA_TPP P
                            WHERE P.CODPERSONAJURIDICA = 1";
                    using (IDataReader drAportante = Motor.EjecutarReader(cmdAportante))
                    {
                        // Each company row gets nine fields and 59 empty ones, which fills 68
                        // columns, and then puts "CAMPO RESERVADO PARA LA UGPP" in column 69.
                        // Column 69 is also where the header rows below put their labels.
                        while (drAportante.Read())
                        {
                            sbLinea.Clear();
                            sbLinea.Append(drAportante.GetString(0) + psDelimitador);
                            sbLinea.Append(drAportante.GetString(1) + psDelimitador);
                            sbLinea.Append(drAportante.GetString(2) + psDelimitador);
                            // These two fields are read through the indexer. A DBNull there
                            // converts to an empty string through ToString, so a null legal nature
                            // produces an empty field instead of an exception.
                            sbLinea.Append((drAportante[3] ?? string.Empty).ToString() + psDelimitador);
                            sbLinea.Append((drAportante[4] ?? string.Empty).ToString() + psDelimitador);
                            sbLinea.Append(string.Empty + psDelimitador);
                            sbLinea.Append(drAportante.GetString(5) + psDelimitador);
                            sbLinea.Append(string.Empty + psDelimitador);
                            sbLinea.Append(string.Empty + psDelimitador);
                            for (int i = 0; i < 59; i++) sbLinea.Append(psDelimitador);
                            sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                            if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                        drAportante.Close();
                    }
                }

                using (IDbCommand cmdColeccion = Motor.CrearCommand(cnBD1))
                {
                    // Walks three levels of COLECCION_TH: the root UGPPV2, its children (payment
                    // types) and their children (payment groups). All three levels must be active.
                    // The result is ordered by type code, which fixes the order of the type
                    // columns.
                    cmdColeccion.CommandText = @"
                            SELECT TP.CODCOLECCION TPCODCOLECCION, TP.COLECCION TPCOLECCION,
                                   TPG.CODCOLECCION TPGCODCOLECCION, TPG.COLECCION TPGCOLECCION, TPG.CODPADRE CODPADRETP
                            FROM COLECCION_TH CN1
                            INNER JOIN COLECCION_TH TP ON TP.CODPADRE = CN1.CODCOLECCION
                            INNER JOIN COLECCION_TH TPG ON TPG.CODPADRE = TP.CODCOLECCION
                            WHERE CN1.CODCOLECCION = 'UGPPV2' AND
                                  CN1.ACTIVO = 'S' AND
                                  TP.ACTIVO = 'S' AND
                                  TPG.ACTIVO = 'S' 
                            ORDER BY TP.CODCOLECCION
                            ";
                    // This reader is not in a using block, so the explicit Close after the loop is
                    // what frees cnBD1 for the next command.
                    IDataReader drColeccion = Motor.EjecutarReader(cmdColeccion);
                    while (drColeccion.Read())
                    {
                        ColeccionConcepto TP = new ColeccionConcepto();
                        // Codes and names are upper-cased here. Later lookups still compare
                        // without regard to case, so codes coming back in another case from later
                        // queries still match.
                        TP.codcoleccion = drColeccion.GetString(0).ToUpper();
                        TP.coleccion = drColeccion.GetString(1).ToUpper();
                        ColeccionConcepto TPGrupo = new ColeccionConcepto();
                        TPGrupo.codcoleccion = drColeccion.GetString(2).ToUpper();
                        TPGrupo.coleccion = drColeccion.GetString(3).ToUpper();
                        TPGrupo.codpadre = drColeccion.GetString(4).ToUpper();
                        // Removes duplicate types and groups without regard to case. Example: rows
                        // (A,G1), (A,G2), (B,G3) give lsTP [A, B] and lsTPGrupo [G1, G2, G3], with
                        // codpadre A, A and B.
                        if (!lsTP.Any(x => string.Compare(x.codcoleccion, TP.codcoleccion, true) == 0)) lsTP.Add(TP);
                        if (!lsTPGrupo.Any(x => string.Compare(x.codcoleccion, TPGrupo.codcoleccion, true) == 0)) lsTPGrupo.Add(TPGrupo);
                    }
                    drColeccion.Close();
                }

                // cmdPeriodo feeds drDetalle. cmdTipoPago and cmdPeriodoQuery run the same payment
                // SQL on different connections. The two Tasks each perform the first Read of one
                // merged reader.
                IDbCommand cmdPeriodo, cmdTipoPago;
                Task tskDetalle = null, tskDetalleValores2;

                // cmdPeriodo runs on cnBD2. In the SQL text, CrearParam is used the first time a
                // name appears and its result is concatenated in; later mentions of FechaIni,
                // FechaFin, PeriodoIni and PeriodoFin use NombreParam. The ValorParam calls below
                // then set values by those names.
                cmdPeriodo = Motor.CrearCommand(cnBD2);
                // Returns one row per employee, liquidation year, month and distinct L.FECHA,
                // built from 'N' and 'I' payroll lines whose concept is in the listed UGPP
                // collections. Day counts are sums of L.VALOR per collection. A novelty flag is
                // 'X' when its sum is positive and NULL otherwise, and SALARIOINTEGRAL is 'X' when
                // its sum is nonzero. The outer query adds CARGO, the position name from the
                // contract detail with the latest start that overlaps a liquidation base whose
                // payroll code begins with year then month. Rows are ordered by year, month and
                // employee, which is the order the merge needs.
                cmdPeriodo.CommandText = @"
                            SELECT DATOS.*,
                                   (
                                    SELECT CE2.CARGOEMPRESA
                                    FROM VINCULACIONDET_TPP VD2
                                    INNER JOIN CARGOEMPRESA_TPP CE2 ON CE2.CODCARGOEMPRESA = " + Motor.Sql.SiNulo("VD2.CODENCARGO", "VD2.CODCARGOEMPRESA") + " " +
                                    @"WHERE VD2.CODEMPLEADO = DATOS.CODEMPLEADO AND
                                          VD2.FECHAINI = 
                                                        (SELECT MAX(VD2.FECHAINI)
                                                          FROM VINCULACION_TPP V2
                                                          INNER JOIN LIQUIDACIONBASE_TCL LB2 ON LB2.NUMVINCULACION = V2.NUMVINCULACION
                                                          INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = V2.NUMVINCULACION AND
                                                                                               (VD2.FECHAINI <= LB2.FECHAFIN AND
                                                                                                (VD2.FECHAFIN >= LB2.FECHAINI OR VD2.FECHAFIN IS NULL))
                                                          WHERE V2.CODEMPLEADO = DATOS.CODEMPLEADO AND
                                                          LB2.CODNOMINA LIKE " + Motor.Sql.ConvChar("ANIOLIQUIDACION") + Motor.Sql.Concat() + Motor.Sql.ConvChar("MESLIQUIDACION") + Motor.Sql.Concat() + @" '%')) CARGO
                                                              
                            FROM
                            (
                            SELECT
                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @" ANIOLIQUIDACION,
                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @" MESLIQUIDACION,
                                    E.CODEMPLEADO,
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('COTIZ', E.CODEMPLEADO, " + Motor.CrearParam(cmdPeriodo, "FechaIni") + ", " + Motor.CrearParam(cmdPeriodo, "FechaFin") + @") AS TIPOCOTIZANTE,
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") AS SUBTIPOCOTIZANTE,                                  
                                    '' CONDICIONESPECIALEMPRESARIAL,
                                    CASE WHEN " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") = 10 THEN 'X' ELSE '' END EXTRANJERONOPENSION,
                                    " + Motor.Sql.Owner() + "ResideEnElExterior_frcl(E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") AS RESIDEENELEXTERIOR,
                                    CASE WHEN ',' " + Motor.Sql.Concat() + @" " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1119) " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("VD.CODGRUPORIESGO") + @" " + Motor.Sql.Concat() + @" ',%' THEN 'X' ELSE '' END AS ACTIVIDADALTORIESGO,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO) AS TIPODOCUMENTOACTUAL,
                                    E.NUMDOCUMENTO AS NUMERODOCUMENTOACTUAL,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO) AS TIPODOCUMENTOCOTIZANTE,
                                    E.NUMDOCUMENTO AS NUMERODOCUMENTOCOTIZANTE,
                                    E.EMPLEADO NOMBRECOTIZANTE,

                                    CASE WHEN SUM(CASE CC.CODCOLECCION WHEN 'UGPPSALIN' THEN L.VALOR ELSE 0 END) <> 0 THEN 'X' ELSE '' END AS SALARIOINTEGRAL,


                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDINCAP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVINCAPACIDAD,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIMATEPATE' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICMATEPATE,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDREMLSSP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICREMUNERADA,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDLSSP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICNOREMUNERADA,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVVAC,

                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIASL' THEN L.VALOR ELSE 0 END) DIASTRABAJADOS, 
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIMATEPATE' THEN L.VALOR ELSE 0 END) DIASLICMATEPATE,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDINCAP' THEN L.VALOR ELSE 0 END) DIASINCAPACIDAD,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDREMLSSP' THEN L.VALOR ELSE 0 END) DIASLICREMUNERADA,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDLSSP' THEN L.VALOR ELSE 0 END) DIASLICNOREMUNERADA,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) DIASVAC,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIHUELGALEGAL' THEN L.VALOR ELSE 0 END) DIASHUELGA,
                                    SUM(CASE WHEN CC.CODCOLECCION = 'UGPPTOTDIAS' THEN L.VALOR ELSE 0 END) TOTALDIASREPORTADOS,

                                    CASE WHEN " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + @" AND " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" THEN 'X' ELSE NULL END ESINGRESO,
                                    CASE WHEN " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + @" AND " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " THEN " + Motor.Sql.ConvCharConFormato("V.FECHAINGRESOEMPRESA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" ELSE NULL END FECHAINGRESO,

                                    CASE WHEN V.RETIROCONFIRMADO = 'S' AND " + Motor.Sql.DatePart("V.RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" THEN 'X' ELSE NULL END ESRETIRO,
                                    
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 
                                    THEN 
	                                    (CASE WHEN 
		                                    (
		                                    SELECT 
			                                    MIN(NP.FECHAINI) FECHA 
		                                    FROM NOVPERIODICA_TCL NP 
		                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND (
					                                    (
						                                    NP.FECHAINI 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    OR 
						
						                                    NP.FECHAFIN 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN 
						
						                                    OR 
						
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN
					                                    )
				                                    ) 
		                                    ) < " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
	                                    THEN 
		                                    " + Motor.Sql.ConvCharConFormato(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))), Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
	                                    ELSE 
		                                    (
		                                    SELECT 
                                                " + Motor.Sql.ConvCharConFormato("MAX(NP.FECHAINI)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHA 
		                                    FROM NOVPERIODICA_TCL NP 
		                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1 
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND ( 
					                                    (
						                                    NP.FECHAINI 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    OR 
						
						                                    NP.FECHAFIN 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN 
						
						                                    OR 
						
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN
					                                    )
				                                    ) 
		                                    ) 
	                                    END
	                                    ) 
                                    ELSE 
	                                    NULL 
                                    END FECHAINICIOVACACIONES,
                                    
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 
                                    THEN 
	                                    (CASE WHEN 
		                                    (SELECT 
			                                    MAX(NP.FECHAFIN) FECHA 
		                                    FROM 
			                                    NOVPERIODICA_TCL NP 
			                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND (
					                                    (
						                                    NP.FECHAINI 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    OR 
						
						                                    NP.FECHAFIN 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN 
						
						                                    OR 
						
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN
					                                    )
				                                    ) 
		                                    ) > " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
	                                    THEN 
                                            " + Motor.Sql.ConvCharConFormato(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.DatePart("L.FECHA", "year")), Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
	                                    ELSE 
		                                    (
			                                    SELECT 
                                                    " + Motor.Sql.ConvCharConFormato("MAX(NP.FECHAFIN)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHA
			                                    FROM 
				                                    NOVPERIODICA_TCL NP 
				                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
			                                    WHERE 1 = 1
				                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
				                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
				                                    AND (
						                                    (
							                                    NP.FECHAINI 
							                                    BETWEEN 
								                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
							                                    AND 
								                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
							                                    OR 
							
							                                    NP.FECHAFIN 
							                                    BETWEEN 
								                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
							                                    AND 
								                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN 
						
						                                    OR 
						
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    BETWEEN 
							                                    NP.FECHAINI 
						                                    AND 
							                                    NP.FECHAFIN
					                                    )
				                                    ) 
		                                    ) END
	                                    ) 
                                    ELSE 
	                                    NULL 
                                    END FECHAFINVACACIONES,

                                    --MIN(" + Motor.Sql.ConvCharConFormato("VA.FECHAINI", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @") FECHAINICIOVACACIONES,
                                    --MAX(" + Motor.Sql.ConvCharConFormato("VA.FECHAFIN", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @") FECHAFINVACACIONES,
                                    " +
                                    Motor.Sql.ConvCharConFormato(@"(SELECT
                                            MIN(FECHAINI) FECHAINI
                                        FROM
                                            (
                                                SELECT 
                                                    AU.FECHAOCURRENCIA FECHAINI
                                                FROM
                                                    AUSENCIA_TSS AU 
                                                WHERE
                                                    E.CODEMPLEADO = AU.CODEMPLEADO
                                                    AND ( ( AU.FECHAINICIO BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @"
                                                            OR AU.FECHAFIN BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @" )
                                                          OR ( " + Motor.NombreParam("PeriodoIni") + " BETWEEN AU.FECHAINICIO AND AU.FECHAFIN " + @"
                                                               OR " + Motor.NombreParam("PeriodoFin") + @" BETWEEN AU.FECHAINICIO AND AU.FECHAFIN )
                                                    )
                                                    AND (
                                                        SELECT
                                                            ',' " + Motor.Sql.Concat() + @" REPLACE(CONFIGURACION, ' ', '') 
                                                            " + Motor.Sql.Concat() + @" ','
                                                        FROM
                                                            CONFIGURACION_TH
                                                        WHERE
                                                            CODCONFIGURACION = 6233
                                                    ) LIKE '%,'
                                                           " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("AU.CODAUSENCIATIPO") + Motor.Sql.Concat() + @" ',%'
                                                UNION ALL
                                                SELECT 
                                                    VD.FECHAINI
                                                FROM
                                                    VINCULACIONDET_TPP VD
                                                WHERE
                                                1=1
                                                    AND VD.CODEMPLEADO = E.CODEMPLEADO
                                                    AND VD.FECHAINI IS NOT NULL
                                                    AND ( ( VD.FECHAINI BETWEEN " + Motor.NombreParam("PeriodoIni") + @" AND " + Motor.NombreParam("PeriodoFin") + @"
                                                            OR VD.FECHAFIN BETWEEN " + Motor.NombreParam("PeriodoIni") + @" AND " + Motor.NombreParam("PeriodoFin") + @" )
                                                          OR ( " + Motor.NombreParam("PeriodoIni") + @" BETWEEN VD.FECHAINI AND VD.FECHAFIN
                                                               OR " + Motor.NombreParam("PeriodoFin") + @" BETWEEN VD.FECHAINI AND VD.FECHAFIN )
                                                          OR ( VD.FECHAINI <= " + Motor.NombreParam("PeriodoIni") + @"
                                                               AND VD.FECHAFIN IS NULL ) )
                                                    AND (
                                                        SELECT
                                                            ','
                                                            " + Motor.Sql.Concat() + @" REPLACE(CONFIGURACION, ' ', '') 
                                                            " + Motor.Sql.Concat() + @" ','
                                                        FROM
                                                            CONFIGURACION_TH
                                                        WHERE
                                                            CODCONFIGURACION = 6234
                                                    ) LIKE '%,'
                                                           " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("VD.CODSITUACIONLABORAL") + Motor.Sql.Concat() + @" ',%'
                                            ) a
                                    )", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + " FECHAINILICREM,      \r\n" +
                                    @"
                                  " + Motor.Sql.ConvCharConFormato(@"(
                                        SELECT 
                                        min(AU.FECHAOCURRENCIA) fechaini 
                                        FROM EMPLEADO_TPP E2 INNER JOIN 
                                        AUSENCIA_TSS AU ON E2.CODEMPLEADO = AU.CODEMPLEADO
                                        WHERE AU.CODEMPLEADO = E.CODEMPLEADO
                                        AND ( 
                                                (AU.FECHAINICIO BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + " OR AU.FECHAFIN BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @")
                                                OR (" + Motor.NombreParam("PeriodoIni") + " BETWEEN AU.FECHAINICIO AND AU.FECHAFIN OR " + Motor.NombreParam("PeriodoFin") + @" BETWEEN AU.FECHAINICIO AND AU.FECHAFIN)
                                           ) 
                                        and (SELECT ',' " + Motor.Sql.Concat() + " REPLACE(CONFIGURACION, ' ', '') " + Motor.Sql.Concat() + " ',' FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6236) LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("AU.CODAUSENCIATIPO") + Motor.Sql.Concat() + @"',%')", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
                                    FECHAINILICNOREM,

                                    " + Motor.Sql.ConvCharConFormato(@"(
                                        SELECT 
                                        min(AU.FECHAOCURRENCIA) fechaini 
                                        FROM EMPLEADO_TPP E2 INNER JOIN 
                                        AUSENCIA_TSS AU ON E2.CODEMPLEADO = AU.CODEMPLEADO
                                        WHERE AU.CODEMPLEADO = E.CODEMPLEADO
                                        AND ( 
                                                (AU.FECHAINICIO BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + " OR AU.FECHAFIN BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @")
                                                OR (" + Motor.NombreParam("PeriodoIni") + " BETWEEN AU.FECHAINICIO AND AU.FECHAFIN OR " + Motor.NombreParam("PeriodoFin") + @" BETWEEN AU.FECHAINICIO AND AU.FECHAFIN)
                                           ) 
                                        and (SELECT ',' " + Motor.Sql.Concat() + " REPLACE(CONFIGURACION, ' ', '') " + Motor.Sql.Concat() + " ',' FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6235) LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("AU.CODAUSENCIATIPO") + Motor.Sql.Concat() + @"',%')", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + " FECHAINILIHUEL," + @"
                                    " + Motor.Sql.ConvCharConFormato("(CASE WHEN V.RETIROCONFIRMADO = 'S' AND " + Motor.Sql.DatePart("V.RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " THEN V.RETIROFECHA ELSE NULL END)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHARETIRO,
                                    CA.CODCARGOTIPO

                            FROM EMPLEADO_VIPP E
                            INNER JOIN LIQUIDACION_TCL L ON E.CODEMPLEADO = L.CODEMPLEADO
                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                                VD.VINCULACIONDET = L.VINCULACIONDET
                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                            LB.VINCULACIONDET = VD.VINCULACIONDET AND LB.CODNOMINA= L.CODNOMINA
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                            INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA
                            INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                            INNER JOIN CARGO_TPP CA ON CA.CODCARGO=CE.CODCARGO
                            INNER JOIN CARGOTIPO_TPP CT ON CT.CODCARGOTIPO=CA.CODCARGOTIPO
                            " +
                            @"WHERE 
                                L.TIPOCONCEPTO IN ('N', 'I') AND
                                GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdPeriodo, "Procedencias") + @" AND
                                GED.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdPeriodo, "Esquemas") + @" AND
                                L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdPeriodo, "CentroCosto") + " " + Motor.Sql.Concat() + @" '%' AND
                                CC.CODCOLECCION IN ('UGPPSALIN', 'UGPPDINCAP', 'UGPPDIMATEPATE', 'UGPPDREMLSSP', 'UGPPDIASL', 'UGPPDLSSP', 'UGPPDVAC', 'UGPPDIMATEPATE', 'UGPPDINCAP', 'UGPPDREMLSSP', 'UGPPDLSSP', 'UGPPDVAC', 'UGPPDIHUELGALEGAL', 'UGPPTOTDIAS') AND
                                L.FECHA BETWEEN " + Motor.CrearParam(cmdPeriodo, "PeriodoIni") + " AND " + Motor.CrearParam(cmdPeriodo, "PeriodoFin") + @" 
                            GROUP BY  E.CODEMPLEADO,
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('COTIZ', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @"),
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @"),
                                    CASE WHEN " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") = 10 THEN 'X' ELSE '' END,
                                    " + Motor.Sql.Owner() + "ResideEnElExterior_frcl(E.CODEMPLEADO," + Motor.NombreParam("FechaIni") + @", " + Motor.NombreParam("FechaFin") + @"),
                                    CASE WHEN ',' " + Motor.Sql.Concat() + @" " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1119) " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("VD.CODGRUPORIESGO") + @" " + Motor.Sql.Concat() + @" ',%' THEN 'X' ELSE '' END,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO),
                                    E.NUMDOCUMENTO,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO),
                                    E.NUMDOCUMENTO,
                                    E.EMPLEADO,
                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @",
                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @",
                                    CASE WHEN " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" THEN 'X' ELSE NULL END,
                                    CASE WHEN " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " THEN " + Motor.Sql.ConvCharConFormato("V.FECHAINGRESOEMPRESA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + " ELSE NULL END,\r\n" +
                            @"                                    CASE WHEN V.RETIROCONFIRMADO = 'S' AND " + Motor.Sql.DatePart("V.RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" THEN 'X' ELSE NULL END,
                                    CASE WHEN V.RETIROCONFIRMADO = 'S' AND " + Motor.Sql.DatePart("V.RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("V.RETIROFECHA", "month") + @" = " + Motor.Sql.DatePart("L.FECHA", "month") + @" THEN V.RETIROFECHA ELSE NULL END,
                                    CA.CODCARGOTIPO,
                                    L.FECHA
                            ) DATOS
                            ORDER BY ANIOLIQUIDACION,
                                     MESLIQUIDACION,
                                     CODEMPLEADO                            
                        ";
                // PeriodoIni and PeriodoFin bound L.FECHA and the absence windows. FECHAINILICREM
                // is the earliest of two dates: absence occurrences whose type is in configuration
                // 6233, and contract-detail starts whose labor situation is in 6234.
                // FECHAINILICNOREM and FECHAINILIHUEL use the absence types in 6236 and 6235.
                // These list tests remove spaces, wrap the list in commas and match ',code,'. For
                // example, "3, 7" becomes ",3,7,", which matches code 7 but not 37.
                Motor.ValorParam(cmdPeriodo, "PeriodoIni", dtPeriodoIni);
                Motor.ValorParam(cmdPeriodo, "PeriodoFin", dtPeriodoFin);
                // Indices 2, 3 and 4 of the request XML are the scheme group, the procedence group
                // and the cost-center prefix. CentroCosto is passed without a wildcard because
                // this SQL appends '%' itself, so "01" matches "01", "010" and "0123".
                Motor.ValorParam(cmdPeriodo, "Esquemas", ResultadoParametro(2));
                Motor.ValorParam(cmdPeriodo, "Procedencias", ResultadoParametro(3));
                Motor.ValorParam(cmdPeriodo, "CentroCosto", ResultadoParametro(4));
                // FechaIni and FechaFin get the same dates as the period pair. They go to
                // ObtenerValorInfoAdicional_FRCL for TIPOCOTIZANTE and SUBTIPOCOTIZANTE, and to
                // ResideEnElExterior_frcl. A SUBTIPOCOTIZANTE of 10 sets EXTRANJERONOPENSION to
                // 'X'.
                Motor.ValorParam(cmdPeriodo, "FechaIni", dtPeriodoIni);
                Motor.ValorParam(cmdPeriodo, "FechaFin", dtPeriodoFin);

                // CommandTimeout is in seconds, so this query may run up to 1000 seconds before
                // the provider cancels it. The two payment commands below use the same limit.
                cmdPeriodo.CommandTimeout = 1000;
                // Vacation start is the first day of the month when the earliest overlapping
                // vacation novelty starts before it, and otherwise the latest overlapping start.
                // Vacation end is the last day of the month when the latest overlapping end falls
                // after it, and otherwise that end. Both are NULL when no vacation days are
                // summed. Dates become text in style 103 on SQL Server and 'dd/mm/yyyy' on other
                // engines.
                drDetalle = Motor.EjecutarReader(cmdPeriodo);
                // The first Read runs in the background while the payment queries are prepared and
                // executed. The main thread must not touch drDetalle until the Task.WaitAll below
                // has returned.
                tskDetalle = Task.Factory.StartNew(() => this.EjecutarDetalleAsync());

                // One entry per distinct payment group found in the payment query, holding its
                // accumulated accounts and, after the loop below, its parent type code.
                List<TipoDePagoColumna> lsTPG = new List<TipoDePagoColumna>();
                // cmdTipoPago runs on cnBD1 for the headers. cmdPeriodoQuery runs on cnBD3 for the
                // merge. Both get the same SQL text but separate parameter sets, because each
                // command owns its parameters.
                cmdTipoPago = Motor.CrearCommand(cnBD1);
                var cmdPeriodoQuery = Motor.CrearCommand(cnBD3);
                // SQL Server form. The CTE sums each payroll, employee, type, group, account and
                // month, with 'RI' lines negated: 100 and an RI line of 30 sum to 70. The next
                // level regroups per year, month, employee, group and type. CUENTAS gathers the
                // distinct non-null accounts of the same group and type across all employees and
                // months, joined with ", ". PIVOT turns each lsTP code, in brackets, into a
                // column, so lsTP must not be empty here.
                if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                {
                    cmdTipoPago.CommandText =
                        @"WITH INFO (ANIOLIQUIDACION, MESLIQUIDACION, CODEMPLEADO, TPGRUPO, CUENTAS, TP, VALOR) AS 
                                (
                                    SELECT  " + Motor.Sql.DatePart("L.FECHA", "year") + @" ANIOLIQUIDACION,
                                                " + Motor.Sql.DatePart("L.FECHA", "month") + @" MESLIQUIDACION,
                                                L.CODEMPLEADO,
                                                TPG.CODCOLECCION TPGRUPO,
                                                " + Motor.Sql.SiNulo("L.CTACREDITO", "L.CTADEBITO") + @" CUENTAS,
                                                TP.CODCOLECCION TP,
                                                SUM(CASE WHEN L.CLASECONCEPTO = 'RI' THEN L.VALOR * -1 ELSE L.VALOR END) VALOR
                                        FROM COLECCION_TH CN1
                                        INNER JOIN COLECCION_TH TP ON TP.CODPADRE = CN1.CODCOLECCION
                                        INNER JOIN COLECCION_TH TPG ON TPG.CODPADRE = TP.CODCOLECCION
                                        INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = TPG.CODCOLECCION
                                        INNER JOIN LIQUIDACION_TCL L ON L.CODCONCEPTO = CC.CODCONCEPTO
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                        INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA
                                        WHERE   CN1.CODCOLECCION = 'UGPPV2' AND
                                                CN1.ACTIVO = 'S' AND
                                                TP.ACTIVO = 'S' AND
                                                TPG.ACTIVO = 'S'AND
                                                L.TIPOCONCEPTO IN ('N', 'I') AND
                                                GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdTipoPago, "Procedencias") + @" AND
                                                GED.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdTipoPago, "Esquemas") + @" AND
                                                L.FECHA BETWEEN " + Motor.CrearParam(cmdTipoPago, "PeriodoIni") + " AND " + Motor.CrearParam(cmdTipoPago, "PeriodoFin") + @" AND
                                                L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdTipoPago, "CentroCosto") + @"
                                        GROUP BY    L.CODNOMINA,
                                                    L.CODEMPLEADO,
                                                    TP.CODCOLECCION,
                                                    TPG.CODCOLECCION,
                                                    " + Motor.Sql.SiNulo("L.CTACREDITO", "L.CTADEBITO") + @",
                                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @",
                                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @"
                                )
                                SELECT *
                                FROM (
                                        SELECT	ANIOLIQUIDACION,
				                                MESLIQUIDACION,
				                                CODEMPLEADO,
				                                TPGRUPO,
				                                TP,
				                                SUM(VALOR) VALOR,
				                                STUFF ((SELECT DISTINCT ', ' + INFO.CUENTAS
					                                FROM INFO 
					                                WHERE   INFO.TPGRUPO = INFODETALLE.TPGRUPO AND
						                                INFO.TP = INFODETALLE.TP AND
						                                INFO.CUENTAS IS NOT NULL
					                                FOR XML PATH, TYPE).value(N'.[1]', N'NVARCHAR(MAX)'), 1, 2, '') CUENTAS
		                                FROM INFO AS INFODETALLE
		                                GROUP BY	ANIOLIQUIDACION,
					                                MESLIQUIDACION,
					                                CODEMPLEADO,
					                                TPGRUPO,
					                                TP
                                ) AS INFOGENERAL
                                PIVOT
                                (
                                    SUM (VALOR)
                                    FOR TP IN (" + string.Join(", ", lsTP.Select(x => (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "[" : "'") + x.codcoleccion + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "]" : "'")).ToArray()) + @")
                                ) AS PIVOTE
                                ORDER BY ANIOLIQUIDACION, MESLIQUIDACION, CODEMPLEADO";
                }
                else
                {
                    // Form used on other engines. LISTAGG joins the accounts of each employee,
                    // month, group and type with ';'. The pivot values are quoted literals, so the
                    // result columns carry those quotes in their names. That is why the merge
                    // wraps the type code in quotes when it reads the column on these engines.
                    cmdTipoPago.CommandText =
                        @"SELECT *
                                FROM (
                                        SELECT  ANIOLIQUIDACION,
                                                MESLIQUIDACION,
                                                CODEMPLEADO,
                                                TPGRUPO,
                                                LISTAGG(CUENTACONTABLE, ';') WITHIN GROUP(ORDER BY CODEMPLEADO) CUENTAS,
                                                TP,
                                                SUM(VALOR) VALOR
                                        FROM (
                                            SELECT  TP.CODCOLECCION TP,
                                                    L.CODEMPLEADO,
                                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @" ANIOLIQUIDACION,
                                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @" MESLIQUIDACION,
                                                    TPG.CODCOLECCION TPGRUPO,
                                                    " + Motor.Sql.SiNulo("L.CTACREDITO", "L.CTADEBITO") + @" CUENTACONTABLE,
                                                    SUM(CASE WHEN L.CLASECONCEPTO = 'RI' THEN L.VALOR * -1 ELSE L.VALOR END) VALOR
                                            FROM COLECCION_TH CN1
                                            INNER JOIN COLECCION_TH TP ON TP.CODPADRE = CN1.CODCOLECCION
                                            INNER JOIN COLECCION_TH TPG ON TPG.CODPADRE = TP.CODCOLECCION
                                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = TPG.CODCOLECCION
                                            INNER JOIN LIQUIDACION_TCL L ON L.CODCONCEPTO = CC.CODCONCEPTO
                                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                            INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA
                                            WHERE   CN1.CODCOLECCION = 'UGPPV2' AND
                                                    CN1.ACTIVO = 'S' AND
                                                    TP.ACTIVO = 'S' AND
                                                    TPG.ACTIVO = 'S'AND
                                                    L.TIPOCONCEPTO IN ('N', 'I') AND
                                                    GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdTipoPago, "Procedencias") + @" AND
                                                    GED.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdTipoPago, "Esquemas") + @" AND
                                                    L.FECHA BETWEEN " + Motor.CrearParam(cmdTipoPago, "PeriodoIni") + " AND " + Motor.CrearParam(cmdTipoPago, "PeriodoFin") + @" AND
                                                    L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdTipoPago, "CentroCosto") + @" 
                                            GROUP BY  L.CODNOMINA,
                                                        L.CODEMPLEADO,
                                                        TP.CODCOLECCION,
                                                        TPG.CODCOLECCION,
                                                        " + Motor.Sql.SiNulo("L.CTACREDITO", "L.CTADEBITO") + @",
                                                        " + Motor.Sql.DatePart("L.FECHA", "year") + @",
                                                        " + Motor.Sql.DatePart("L.FECHA", "month") + @"
                                            ) 
                                        GROUP BY  TP,
                                                CODEMPLEADO,
                                                ANIOLIQUIDACION,
                                                MESLIQUIDACION,
                                                TPGRUPO
                                ) 
                                PIVOT
                                (
                                    SUM (VALOR)
                                    FOR TP IN (" + string.Join(", ", lsTP.Select(x => (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "[" : "'") + x.codcoleccion + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "]" : "'")).ToArray()) + @")
                                )
                                ORDER BY ANIOLIQUIDACION, MESLIQUIDACION, CODEMPLEADO";
                }
                // This SQL does not append a wildcard to CentroCosto, so '%' is added to the value
                // here. The cost-center filter therefore works as the same prefix match as in the
                // detail query.
                Motor.ValorParam(cmdTipoPago, "PeriodoIni", dtPeriodoIni);
                Motor.ValorParam(cmdTipoPago, "PeriodoFin", dtPeriodoFin);
                Motor.ValorParam(cmdTipoPago, "Esquemas", ResultadoParametro(2));
                Motor.ValorParam(cmdTipoPago, "Procedencias", ResultadoParametro(3));
                Motor.ValorParam(cmdTipoPago, "CentroCosto", ResultadoParametro(4) + "%");
                // Copies the SQL text, then creates each parameter with its value. The names must
                // be the ones the SQL text already refers to, because this command never went
                // through the CrearParam calls inside the string.
                cmdPeriodoQuery.CommandText = cmdTipoPago.CommandText;
                Motor.CrearParam(cmdPeriodoQuery, "PeriodoIni", dtPeriodoIni);
                Motor.CrearParam(cmdPeriodoQuery, "PeriodoFin", dtPeriodoFin);
                Motor.CrearParam(cmdPeriodoQuery, "Esquemas", ResultadoParametro(2));
                Motor.CrearParam(cmdPeriodoQuery, "Procedencias", ResultadoParametro(3));
                Motor.CrearParam(cmdPeriodoQuery, "CentroCosto", ResultadoParametro(4) + "%");
                cmdPeriodoQuery.CommandTimeout = 1000;
                // Executes on cnBD3 and hands the first Read to a background Task. That Read
                // overlaps with the header pass on cnBD1 that follows.
                drDetalleValores2 = Motor.EjecutarReader(cmdPeriodoQuery);
                tskDetalleValores2 = Task.Factory.StartNew(() => this.EjecutarDetalleValores2Async());

                cmdTipoPago.CommandTimeout = 1000;
                // Full pass over the payment rows to learn which groups occur and which accounts
                // they use. The using block disposes the reader when the pass ends, before the
                // headers are written.
                using (IDataReader dr = drDetalleValores = Motor.EjecutarReader(cmdTipoPago))
                {
                    while (drDetalleValores.Read())
                    {
                        // Rows without a group code are skipped, so a group appears in the headers
                        // only if at least one payment row names it.
                        if (drDetalleValores["TPGRUPO"] != null && drDetalleValores["TPGRUPO"] != DBNull.Value && !string.IsNullOrWhiteSpace(drDetalleValores["TPGRUPO"].ToString()))
                        {
                            // On the first sighting, the group stores its CUENTAS text as it
                            // comes, with a trailing comma added. An empty CUENTAS stays an empty
                            // string.
                            if (!lsTPG.Any(x => string.Compare(x.tipodepagogrupo, drDetalleValores["TPGRUPO"].ToString(), true) == 0))
                            {
                                lsTPG.Add(new TipoDePagoColumna() 
                                {
                                    tipodepagogrupo = drDetalleValores["TPGRUPO"].ToString(),
                                    cuentas = drDetalleValores["CUENTAS"] != null && !string.IsNullOrWhiteSpace(drDetalleValores["CUENTAS"].ToString()) ? drDetalleValores["CUENTAS"].ToString() + "," : string.Empty
                                });
                            }
                            else
                            {
                                // On later sightings, CUENTAS is split on ';' and only new tokens
                                // are appended. Example: stored "111,", incoming "111;222"; "111"
                                // is found as ",111," and skipped, and "222" is appended, giving
                                // "111,222,".
                                var item = lsTPG.First(x => string.Compare(x.tipodepagogrupo, drDetalleValores["TPGRUPO"].ToString(), true) == 0);
                                if (drDetalleValores["CUENTAS"] != null)
                                {
                                    string[] cuentas = drDetalleValores["CUENTAS"].ToString().Split(';');
                                    for (int ic = 0; ic < cuentas.Length; ic++)
                                    {
                                        if (string.IsNullOrWhiteSpace(cuentas[ic]))
                                            continue;
                                        if (("," + item.cuentas).Contains("," + cuentas[ic] + ","))
                                            continue;
                                        item.cuentas = item.cuentas + cuentas[ic] + ",";
                                    }
                                }
                            }
                        }
                    }
                }

                // Sets each group's parent type from lsTPGrupo. First throws if a group is missing
                // there, but both queries apply the same active filters under UGPPV2.
                foreach (var item in lsTPG)
                {
                    item.tipodepago = lsTPGrupo.First(x => string.Compare(x.codcoleccion, item.tipodepagogrupo, true) == 0).codpadre;
                }

                // Writes five header rows. Rows 1 to 4 begin with 68 empty fields so that their
                // label lands in column 69, the column that holds "NOMBRE CONCEPTO" in row 5.
                int iPos = 1;
                while (iPos <= 5)
                {
                    sbLinea.Clear();
                    if (iPos < 5)
                    {
                        for (int i = 1; i <= 68; i++) sbLinea.Append(psDelimitador);
                    }
                    switch (iPos)
                    {
                        // Row 1 repeats each type name once per group column of that type.
                        // Example: type A with two groups and type B with one give "A;A;B;" after
                        // the label.
                        case 1:
                            sbLinea.Append("TIPO DE PAGO" + psDelimitador);
                            for (int k = 0; k < lsTP.Count; k++)
                            {
                                int c = Enumerable.Count(lsTPG, x => string.Compare(x.tipodepago, lsTP[k].codcoleccion, true) == 0);
                                for (int ic = 0; ic < c; ic++)
                                {
                                    sbLinea.Append(lsTP[k].coleccion + psDelimitador);
                                }
                            }
                            break;
                        case 2:
                            sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                            break;
                        case 3:
                            sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                            break;
                        // Row 4 gives each group column its accounts with the trailing comma
                        // removed. After that, every comma in the row becomes ", ", so "111,222,"
                        // is written as "111, 222".
                        case 4:
                            sbLinea.Append("CUENTA CONTABLE" + psDelimitador);
                            for (int k = 0; k < lsTP.Count; k++)
                            {
                                var itms = lsTPG.Where(x => string.Compare(x.tipodepago, lsTP[k].codcoleccion, true) == 0).ToList();

                                for (int ic = 0; ic < itms.Count(); ic++)
                                {
                                    sbLinea.Append((string.IsNullOrWhiteSpace(itms[ic].cuentas) || !itms[ic].cuentas.EndsWith(",") ? itms[ic].cuentas : itms[ic].cuentas.Substring(0, itms[ic].cuentas.Length - 1)) + psDelimitador);
                                }
                            }
                            sbLinea.Replace(",", ", ");
                            break;
                        // Row 5 holds the 68 fixed column titles, then "NOMBRE CONCEPTO" in column
                        // 69, then the group names in column order. The data rows must follow this
                        // same layout field for field.
                        case 5:
                            sbLinea.Append("ORDEN" + psDelimitador);
                            sbLinea.Append("TIPO COTIZANTE" + psDelimitador);
                            sbLinea.Append("SUBTIPO COTIZANTE" + psDelimitador);
                            sbLinea.Append("CONDICION ESPECIAL DE LA EMPRESA" + psDelimitador);
                            sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                            sbLinea.Append("EXTRANJERO NO OBLIGADO A COTIZAR PENSION" + psDelimitador);
                            sbLinea.Append("COLOMBIANO EN EL EXTERIOR" + psDelimitador);
                            sbLinea.Append("ACTIVIDAD ALTO RIESGO PENSION" + psDelimitador);
                            sbLinea.Append("TIPO DOCUMENTO ACTUAL DEL COTIZANTE" + psDelimitador);
                            sbLinea.Append("NUMERO DE DOCUMENTO ACTUAL DEL COTIZANTE" + psDelimitador);
                            sbLinea.Append("TIPO DOCUMENTO CON EL QUE REALIZO APORTES DEL COTIZANTE" + psDelimitador);
                            sbLinea.Append("NUMERO DE DOCUMENTO CON EL QUE REALIZO APORTES AL COTIZANTE" + psDelimitador);
                            sbLinea.Append("NOMBRE COTIZANTE" + psDelimitador);
                            sbLinea.Append("CARGO DEL TRABAJADOR O ASOCIADO" + psDelimitador);
                            sbLinea.Append("ANIO" + psDelimitador);
                            sbLinea.Append("MES" + psDelimitador);
                            sbLinea.Append("SALARIO INTEGRAL" + psDelimitador);
                            sbLinea.Append("NOVEDAD INCAPACIDAD" + psDelimitador);
                            sbLinea.Append("NOVEDAD LICENCIA DE MATERNIDAD O PATERNIDAD" + psDelimitador);
                            sbLinea.Append("NOVEDAD DE PERMISO O LICENCIA REMUNERADA" + psDelimitador);
                            sbLinea.Append("NOVEDAD DE SUSPENSIÓN" + psDelimitador);
                            sbLinea.Append("NOVEDAD DE VACACIONES" + psDelimitador);
                            sbLinea.Append("NUMERO DE DIAS TRABAJADOS EN EL MES" + psDelimitador);
                            sbLinea.Append("NUMERO DIAS INCAPACIDADES EN EL MES" + psDelimitador);
                            sbLinea.Append("NUMERO DIAS LICENCIA DE MATERNIDAD O PATERNIDAD" + psDelimitador);
                            sbLinea.Append("NUMERO DE DIAS DE PERMISO O LICENCIA REMUNERADA EN EL MES" + psDelimitador);
                            sbLinea.Append("NUMERO DIAS DE SUSPENSION, PERMISO O LICENCIA NO REMUNERADOS EN EL MES" + psDelimitador);
                            sbLinea.Append("NUMERO DE DIAS VACACIONES DISFRUTADAS EN EL MES O DESCANSO ANUAL REMUNERADO" + psDelimitador);
                            sbLinea.Append("NUMERO DIAS DE HUELGA LEGALMENTE DECLARADA" + psDelimitador);
                            sbLinea.Append("TOTAL DIAS REPORTADOS EN EL MES" + psDelimitador);
                            sbLinea.Append("INGRESO" + psDelimitador);
                            sbLinea.Append("FECHA ING" + psDelimitador);
                            sbLinea.Append("RETIRO" + psDelimitador);
                            sbLinea.Append("FECHA RET" + psDelimitador);
                            sbLinea.Append("FECHA INICIO DE VACACIONES" + psDelimitador);
                            sbLinea.Append("FECHA TERMINACION DE VACACIONES" + psDelimitador);
                            sbLinea.Append("FECHA INICIO PERMISO O LICENCIA REMUNERADA" + psDelimitador);
                            sbLinea.Append("FECHA INICIO SUSPENSION,  PERMISO O LICENCIA NO REMUNERADA" + psDelimitador);
                            sbLinea.Append("FECHA INICIO HUELGA LEGALMENTE DECLARADA" + psDelimitador);
                            for (int k = 0; k < 6; k++) sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);
                            sbLinea.Append("OBSERVACIONES APORTANTE" + psDelimitador);
                            for (int k = 0; k < 22; k++) sbLinea.Append("CAMPO RESERVADO PARA LA UGPP" + psDelimitador);

                            sbLinea.Append("NOMBRE CONCEPTO" + psDelimitador);
                            // The column order is lsTP order, and within each type the order in
                            // which its groups were first seen in the payment query. The
                            // placeholder template built below uses this same loop, so header
                            // columns and data values stay aligned.
                            for (int k = 0; k < lsTP.Count; k++)
                            {
                                var TPGrupoXTP = lsTPG.Where(x => string.Compare(x.tipodepago, lsTP[k].codcoleccion, true) == 0).ToList();
                                for (int p = 0; p < TPGrupoXTP.Count(); p++) sbLinea.Append(lsTPGrupo.First(x => string.Compare(x.codcoleccion, TPGrupoXTP[p].tipodepagogrupo, true) == 0).coleccion + psDelimitador);
                            }
                            break;
                        default:
                            break;
                    }

                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                    iPos++;
                }

                // From here on, iPos is both the ORDEN value written on each line and the marker
                // that tells the merge whether the first drDetalle row is still unused.
                iPos = 0;

                sbLinea.Clear();
                // sbLinea2 is the template of group codes, one field per group column in header
                // order. sbLinea3 is the copy for the line being built: its codes are replaced
                // with values as payment rows arrive.
                StringBuilder sbLinea2 = new StringBuilder();
                StringBuilder sbLinea3 = new StringBuilder();
                for (int k = 0; k < lsTP.Count; k++)
                {
                    var TPGrupoXTP = lsTPG.Where(x => string.Compare(x.tipodepago, lsTP[k].codcoleccion, true) == 0).ToList();
                    // Example: groups G1 and G2 under A, and G3 under B, give the template
                    // "G1;G2;G3;".
                    for (int p = 0; p < TPGrupoXTP.Count(); p++) sbLinea2.Append(lsTPGrupo.First(x => string.Compare(x.codcoleccion, TPGrupoXTP[p].tipodepagogrupo, true) == 0).codcoleccion + psDelimitador);
                }

                // xInfo holds the key of the line currently held in sbLinea and is empty before
                // the first one. bxTermino starts false because the first payment row has already
                // been read.
                string xInfo = string.Empty;
                bool bxTermino = false;
                // Waits for both first Reads, so the two flags and the current rows of drDetalle
                // and drDetalleValores2 are settled before the merge reads them.
                Task.WaitAll(tskDetalle, tskDetalleValores2);
                // If drDetalle returned no rows, the loop never runs and only the final flush
                // check below remains, so the file ends after the five header rows.
                bool bLeer = bDetalleHayDatos;
                // CODCARGOTIPO values from configuration 6024, with "1" as the default. They are
                // split on commas without trimming, so a list written with spaces does not match
                // codes exactly.
                string[] arSalarioSi = Motor.LeerConfiguracion(6024, "1").ToString().Split(',');
                string vSalarioSi = string.Empty;
                while (bLeer)
                {
                    // On the first pass, the row read by the background Task is used. On every
                    // later pass, the next row is read, and the merge ends when there is none.
                    if (iPos > 0)
                    {
                        bLeer = drDetalle.Read();
                        if (!bLeer)
                        {
                            break;
                        }
                    }
                    // Counts every drDetalle row, including rows that produce no line. A row with
                    // no matching payment row, or a second detail row with the same key, still
                    // advances ORDEN, so gaps can appear in the numbering.
                    iPos++;
                    #region Inicio
                    // Consumes payment rows while they match the current detail row's key. It
                    // stops at the first payment row that sorts after that key, and leaves that
                    // row in place for the next detail row.
                    while (bDetalleValores2HayDatos)
                    {
                        // bxTermino true means the current drDetalleValores2 row has been used and
                        // the next one must be read first. It starts false because the task
                        // already read the first row. On a key mismatch where the payment row
                        // sorts after drDetalle's row it is set back to false, so the row is kept
                        // for the next drDetalle row; a payment row that sorts before is skipped.
                        if (bxTermino && !(bxTermino = drDetalleValores2.Read()))
                        {
                            // Once the payment reader runs out, this loop is skipped for every
                            // remaining detail row, so those rows produce no lines. Detail reading
                            // still continues until drDetalle ends.
                            bDetalleValores2HayDatos = false;
                            break;
                        }
                        bxTermino = true;

                        // The key joins year, month and employee with underscores, for example
                        // "2024_3_1050", in the same form as the detail row's key.
                        string xActualInfo = drDetalleValores2["ANIOLIQUIDACION"].ToString() + "_" + drDetalleValores2["MESLIQUIDACION"].ToString() + "_" + drDetalleValores2["CODEMPLEADO"].ToString();

                        // Equality uses the key text, while ordering uses CompararLlave, which
                        // compares numerically, as the ORDER BY does.
                        if (string.Compare(xActualInfo, drDetalle["ANIOLIQUIDACION"].ToString() + "_" + drDetalle["MESLIQUIDACION"].ToString() + "_" + drDetalle["CODEMPLEADO"].ToString()) != 0)
                        {
                            // A payment row that sorts before the current detail row has no detail
                            // row of its own, so it is dropped and the next one is read.
                            if (CompararLlave(drDetalleValores2, drDetalle) < 0)
                                continue;
                            bxTermino = false;
                            break;
                        }

                        // A new key means the previous line is complete. It is written before the
                        // new line starts, so each key's line comes out only when the next key
                        // appears or after the loop ends.
                        if (string.Compare(xInfo, xActualInfo, true) != 0)
                        {
                            if (sbLinea.Length > 0)
                            {
                                // Any group code still in the template got no value for that key
                                // and is written as "0".
                                foreach (var item in lsTPG)
                                    sbLinea3.Replace(item.tipodepagogrupo, "0");
                                sbLinea.Append(sbLinea3.ToString());
                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                sbLinea.Clear();
                                sbLinea3.Clear();
                            }
                            xInfo = xActualInfo;
                            sbLinea3.Append(sbLinea2.ToString());
                            // Starts the new line with ORDEN and copies the template. The next 68
                            // columns come from the current drDetalle row, in the order of the row
                            // 5 titles.
                            sbLinea.Append(iPos.ToString() + psDelimitador);
                            // Null or DBNull becomes 0. Any other value must be numeric text or
                            // decimal.Parse throws, which sends the whole generation to the catch
                            // block.
                            decimal COTIZANTE = drDetalle["TIPOCOTIZANTE"] != null && drDetalle["TIPOCOTIZANTE"] != DBNull.Value ? decimal.Parse(drDetalle["TIPOCOTIZANTE"].ToString()) : 0;
                            decimal SUBCOTIZANTE = drDetalle["SUBTIPOCOTIZANTE"] != null && drDetalle["SUBTIPOCOTIZANTE"] != DBNull.Value ? decimal.Parse(drDetalle["SUBTIPOCOTIZANTE"].ToString()) : 0;
                            bool bvalida = false;
                            // Compares CODCARGOTIPO text with each configured value. Example: with
                            // configuration "1,3" and position type 3, bvalida becomes true.
                            foreach (string v in arSalarioSi)
                            {
                                if (v.Equals(drDetalle["CODCARGOTIPO"] != null ? drDetalle["CODCARGOTIPO"].ToString() : "0"))
                                {
                                    bvalida = true;
                                    break;
                                }
                            }
                            // A default applies only when no contributor type was found. Example:
                            // type 0 with a matching position type becomes 62, and type 0
                            // otherwise becomes 1. Nonzero values are kept as they are.
                            if (bvalida)
                            {
                                if (COTIZANTE == 0) COTIZANTE = 62;
                            }
                            else
                            {
                                if (COTIZANTE == 0) COTIZANTE = 1; 
                            }                               
                            sbLinea.Append(COTIZANTE.ToString() + psDelimitador);
                            sbLinea.Append(SUBCOTIZANTE.ToString() + psDelimitador);
                            // Column 4 is the special condition, which the query always returns as
                            // an empty literal. Column 5 is a reserved empty field.
                            sbLinea.Append(drDetalle["CONDICIONESPECIALEMPRESARIAL"].ToString() + psDelimitador);
                            sbLinea.Append(psDelimitador);
                            sbLinea.Append(drDetalle["EXTRANJERONOPENSION"].ToString() + psDelimitador);
                            // 'S' in any case becomes "X". Any other value, null included, leaves
                            // the field empty.
                            vSalarioSi = drDetalle["RESIDEENELEXTERIOR"].ToString();
                            if (string.Compare(vSalarioSi, "S", true) == 0)
                                vSalarioSi = "X";
                            else
                                vSalarioSi = string.Empty;
                            sbLinea.Append(vSalarioSi + psDelimitador);
                            sbLinea.Append(drDetalle["ACTIVIDADALTORIESGO"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["TIPODOCUMENTOACTUAL"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NUMERODOCUMENTOACTUAL"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["TIPODOCUMENTOCOTIZANTE"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NUMERODOCUMENTOCOTIZANTE"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOMBRECOTIZANTE"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["CARGO"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["ANIOLIQUIDACION"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["MESLIQUIDACION"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["SALARIOINTEGRAL"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOVINCAPACIDAD"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOVLICMATEPATE"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOVLICREMUNERADA"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOVLICNOREMUNERADA"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["NOVVAC"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASTRABAJADOS"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASINCAPACIDAD"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASLICMATEPATE"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASLICREMUNERADA"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASLICNOREMUNERADA"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASVAC"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["DIASHUELGA"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["TOTALDIASREPORTADOS"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["ESINGRESO"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["FECHAINGRESO"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["ESRETIRO"].ToString() + psDelimitador);
                            sbLinea.Append(drDetalle["FECHARETIRO"].ToString() + psDelimitador);
                            // Each date is written only when its novelty flag is "X". The strike
                            // date is written when the DIASHUELGA text is anything other than
                            // exactly "0".
                            sbLinea.Append((drDetalle["NOVVAC"].ToString() == "X" ? drDetalle["FECHAINICIOVACACIONES"].ToString() : string.Empty) + psDelimitador);
                            sbLinea.Append((drDetalle["NOVVAC"].ToString() == "X" ? drDetalle["FECHAFINVACACIONES"].ToString() : string.Empty) + psDelimitador);
                            sbLinea.Append((drDetalle["NOVLICREMUNERADA"].ToString() == "X" ? drDetalle["FECHAINILICREM"].ToString() : string.Empty) + psDelimitador);
                            sbLinea.Append((drDetalle["NOVLICNOREMUNERADA"].ToString() == "X" ? drDetalle["FECHAINILICNOREM"].ToString() : string.Empty) + psDelimitador);
                            sbLinea.Append((drDetalle["DIASHUELGA"].ToString() != "0" ? drDetalle["FECHAINILIHUEL"].ToString() : string.Empty) + psDelimitador);
                            // Empty fields for 6 reserved columns, observations, 22 reserved
                            // columns and the "NOMBRE CONCEPTO" slot, which brings the line to 69
                            // fields before the template.
                            for (int i = 0; i < 6; i++) sbLinea.Append(psDelimitador);
                            sbLinea.Append(psDelimitador);
                            for (int i = 0; i < 22; i++) sbLinea.Append(psDelimitador);
                            sbLinea.Append(psDelimitador);
                        }

                        // Fills this payment row's group placeholder in sbLinea3. This runs for
                        // every matching payment row, including the row that just started a new
                        // line.
                        if (drDetalleValores2["TPGRUPO"] != null && !string.IsNullOrWhiteSpace(drDetalleValores2["TPGRUPO"].ToString()))
                        {
                            // The value sits in the pivot column named after the group's parent
                            // type, with quotes on engines other than SQL Server. First throws if
                            // the group is not in lsTPGrupo.
                            string vVlrConcepto = drDetalleValores2[(Motor.Certificado.TipoBD != EnumTipoBD.SqlServer ? "'" : string.Empty) + lsTPGrupo.First(x => string.Compare(x.codcoleccion, drDetalleValores2["TPGRUPO"].ToString(), true) == 0).codpadre + (Motor.Certificado.TipoBD != EnumTipoBD.SqlServer ? "'" : string.Empty)].ToString();
                            // An empty or null value leaves the placeholder in place, and the
                            // flush later turns it into "0".
                            if (!string.IsNullOrWhiteSpace(vVlrConcepto))
                                sbLinea3.Replace(drDetalleValores2["TPGRUPO"].ToString(), vVlrConcepto);
                        }
                        // vSalarioSi is a scratch value for the residence flag; it is cleared here
                        // so its content does not carry over to the next payment row.
                        vSalarioSi = string.Empty;
                    }
                    #endregion
                }

                // The last key's line is still held in sbLinea after the loop, so it is completed
                // with zeros, adjusted and written here.
                if (sbLinea.Length > 0)
                {
                    foreach (var item in lsTPG)
                        sbLinea3.Replace(item.tipodepagogrupo, "0");
                    sbLinea.Append(sbLinea3.ToString());
                    if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                    sbLinea.Clear();
                    sbLinea3.Clear();
                }

                /*Finaliza Cuerpo Liquidacion*/

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // Called after the last row and before InsertarArchivoPlano, with a state change
                // between them so the request shows which step is running.
                prcHerramientas.TerminarGeneracionArchivo();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                // Stores the result as "CSV", using the same bArchivoBase value that was given
                // when generation started.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                // Reached only when no exception occurred. Otherwise the catch block sets the
                // Error state instead.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the failure and marks the request Error with the full exception text. The
                // exception is not rethrown, so the caller learns of the failure only through the
                // request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes each connection that is still open, whether generation succeeded or
                // failed.
                if (cnBD1 != null)
                {
                    if (cnBD1.State == ConnectionState.Open) cnBD1.Close();
                }
                if (cnBD2 != null)
                {
                    if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
                }
                if (cnBD3 != null)
                {
                    if (cnBD3.State == ConnectionState.Open) cnBD3.Close();
                }
            }
        }

        /// <summary>
        /// Runs on a background Task: it reads the first detail row and records whether one exists.
        /// The merge reads the flag only after Task.WaitAll.
        /// </summary>
        private void EjecutarDetalleAsync()
        {
            if (drDetalle != null)
                bDetalleHayDatos = drDetalle.Read();
        }

        /// <summary>
        /// Runs on a background Task for the merge's payment reader, in the same way as the detail
        /// version, and records whether a first payment row exists.
        /// </summary>
        private void EjecutarDetalleValores2Async()
        {
            if (drDetalleValores2 != null)
                bDetalleValores2HayDatos = drDetalleValores2.Read();
        }

        /// <summary>
        /// Compares the year, month and employee key of two readers in their sort order.
        /// </summary>
        private int CompararLlave(IDataReader drA, IDataReader drB)
        {
            foreach (string sCampo in new string[] { "ANIOLIQUIDACION", "MESLIQUIDACION", "CODEMPLEADO" })
            {
                object a = drA[sCampo], b = drB[sCampo];
                decimal nA, nB;
                // Compares numerically when both values parse as decimals, and ordinally
                // otherwise. Example: "9" and "10" give -1 numerically, while an ordinal
                // comparison would put "9" after "10". The result is negative when drA sorts
                // first.
                int iRes = decimal.TryParse(a.ToString(), out nA) && decimal.TryParse(b.ToString(), out nB) ? nA.CompareTo(nB) : string.CompareOrdinal(a.ToString(), b.ToString());
                if (iRes != 0) return iRes;
            }
            // Zero means all three key fields are equal, which is the same outcome the merge's
            // text comparison of the key treats as a match.
            return 0;
        }

        /// <summary>
        /// Stores the request XML, the request code and the two output options for Ejecutar, then
        /// moves the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the instance made in the constructor, so the state changes from here on go
            // through this new object.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML on each call and returns the Valor of the Param at iIndex: a
        /// DateTime when TipoDato is "F", and text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            object vResultado;
            XmlDocument xmlParamDoc = new XmlDocument();
            xmlParamDoc.LoadXml(sParamXML);

            // Uses the first PeticionReporte element. If there is none, the indexer yields null
            // and the next call throws.
            XmlNode xmlParamNode = xmlParamDoc.GetElementsByTagName("PeticionReporte")[0];

            // iIndex counts from zero among the Param children of Params. An index past the end
            // yields null, and the reads below throw.
            XmlNode xmlParam = xmlParamNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            
            decimal iCodigo;
            string sTipoDato;

            iCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato must equal "F" exactly for a date. Example: "2024/03/15" parses as 15 March
            // 2024 with the format "yyyy/MM/dd". Other types return the Valor text unchanged.
            if (sTipoDato == "F")
                vResultado = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vResultado = xmlParam.SelectSingleNode("Valor").InnerText.ToString(); 

            return vResultado;
        }
    }
}

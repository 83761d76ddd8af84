/*
 * Produces a semicolon-separated employee listing for a report request. Inicializar stores the
 * request's parameter XML, its code and two output flags, and marks the request as in process;
 * Ejecutar then builds the file. Ejecutar reads the concept codes of collection CONCEPINEMP and
 * uses them both as extra header labels and as the PIVOT list of one large query, writing one line
 * per result row through HerramientasReportes. The query's four parameter values come from
 * ResultadoParametro, which reads the Param entries of the stored XML by position. On success the
 * file is finished and inserted for the request, which is marked Terminado; any exception marks
 * the request Error with the exception text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

/// <summary>
/// Clase que contiene la informacion basica del personal.
/// </summary>

namespace EvbeLio.Rpt.PP {
	/// <summary>
	/// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies connections, commands,
	/// parameter helpers and the database type that chooses between the Oracle and non-Oracle SQL
	/// pieces below. A caller constructs it, calls Inicializar, then calls Ejecutar, because the
	/// fields that Inicializar sets are read throughout Ejecutar.
	/// </summary>
	public class InformacionEmpleadoArchivo : BaseBD, IArchivosPLanos {
		#region Variables

		/// <summary>
		/// Drives the output file: Ejecutar starts it, passes the header and each data line to
		/// EscribirLinea, then finishes it and inserts it for the request.
		/// </summary>
		private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
		/// <summary>
		/// Held as a field so that the finally block in Ejecutar can close it if it is still open
		/// after the using block or after an exception.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Records the request's progress; every state change in this class goes through it, keyed
		/// by CodPeticion.
		/// </summary>
		private EVROLIN.HG.BD.PeticionBD bdPeticion;
		private EVROLIN.HG.Comun.UtilHG Funcion;
		private EVROLIN.HG.BD.UtilRptBD Util;
		/// <summary>
		/// Code of the request being processed, set by Inicializar; it keys every CambiarEstado
		/// call and the InsertarArchivoPlano call, so it must be set before Ejecutar runs.
		/// </summary>
		private long CodPeticion;
		/// <summary>
		/// When true, ReemplazarCaracteresEspeciales is applied to the header and to every data
		/// line before that line is written.
		/// </summary>
		private bool bCterEspeciales;
		/// <summary>
		/// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so both steps see
		/// the same value within one run.
		/// </summary>
		private bool bArchivoBase;
		/// <summary>
		/// Request parameters as XML. ResultadoParametro parses it again on each of its four calls,
		/// so it must hold a document with a PeticionReporte element before Ejecutar runs.
		/// </summary>
		private string sParamXML = "";
		#endregion

		#region Constructor

		/// <summary>
		/// Builds the report helpers from the inherited Motor; it does not touch the database or
		/// the request state, which starts only with Inicializar.
		/// </summary>
		public InformacionEmpleadoArchivo(EVROLIN.HG.BD.Motor MotorBD)
			: base(MotorBD) {

			prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
			// Inicializar replaces this instance with a new one over the same Motor, so state
			// changes use whichever instance was created last.
			bdPeticion		= new EVROLIN.HG.BD.PeticionBD(Motor);
			Funcion			= new EVROLIN.HG.Comun.UtilHG();
			Util			= new EVROLIN.HG.BD.UtilRptBD(Motor);
		}
		#endregion

		#region Implementacion de interfaces

		/// <summary>
		/// Takes an object argument, ignores it, and runs Ejecutar().
		/// </summary>
		public void Ejecutar(object o) {

			Ejecutar();
		}
		/// <summary>
		/// Runs the whole export on one connection. It writes the header line (fixed labels plus
		/// one label per CONCEPINEMP concept), runs the pivot query with the four request
		/// parameters, writes one line per row, then finishes and inserts the file and marks the
		/// request done. Any exception inside the try is logged and sets the request state to Error
		/// with the exception text, so callers get no exception back.
		/// </summary>
		public void Ejecutar() {
			StringBuilder sb		    = new StringBuilder();
			string sLogServicio		    = "InformacionEmpleadoArchivo";
			string sNombreArchivo	    = "InformacionEmpleadoArchivo";
			// Field separator for the header and data lines; every field, the last one included,
			// is followed by it, so each line ends with a separator.
			string sSeparador		    = ";"; // default
			// Format for every date field. In .NET custom formats the '/' stands for the current
			// culture's date separator, so the output uses that culture's separator, which need
			// not be a slash.
			string sFormated		    = "dd/MM/yyyy"; // default

            // Hold the formatted values of the nullable date columns, or "" when the column is
            // null; they are recomputed for each row before its line is built. Each one reads a
            // fixed ordinal, noted where it is assigned.
            string sFecIngre, sFecFin, AFPfec, EPSfec, CESfec, CAJAfec, FONDOfec, FONDO3fec;

            decimal dPosIni             = 0;
            // Comma-separated list of quoted concept codes, for example 'A1','B2'; it is the PIVOT
            // IN list when the database is Oracle.
            string seleccionCol         = String.Empty;
            
            // The same codes as bracketed identifiers, for example [A1],[B2]; it is the PIVOT IN
            // list for the other database type.
            string columnaCol           = string.Empty;
            
            // The try also covers opening the connection, so a connection failure is recorded as
            // an Error state as well.
            try {
			    // The connection is disposed at the end of this block. Both commands below run on
			    // it one after the other, and each reader is closed before the next command runs.
			    using (cnBD = Motor.CrearConnection())
                {
				    cnBD.Open();

					// Opens the output file as UTF-8 before anything is written; every
					// EscribirLinea call below depends on this step.
					prcHerramientas.inicializarGeneracionArchivo(sLogServicio, sNombreArchivo, bArchivoBase, Encoding.UTF8);

                    // Labels of the fixed columns, in the exact order in which the row loop
                    // appends fields. Adding, removing or moving a label needs the same change in
                    // the row loop, or every later column shifts.
                    sb = new StringBuilder();
                    sb.Append("CODIGO" + sSeparador);
                    sb.Append("CEDULA" + sSeparador);
                    sb.Append("APELLIDO" + sSeparador);
                    sb.Append("SEGUNDO APELLIDO" + sSeparador);
                    sb.Append("NOMBRE COMPLETO" + sSeparador);
                    sb.Append("FECHA NACIMIENTO" + sSeparador);
                    sb.Append("EDAD" + sSeparador);
                    sb.Append("CIUDAD RESIDENCIA" + sSeparador);
                    sb.Append("LUGAR DE NACIMIENTO" + sSeparador);
                    sb.Append("GRUPO SANGUINEO" + sSeparador);
                    sb.Append("DIRECCION RESIDENCIA" + sSeparador);
                    sb.Append("CORREO PRINCIPAL" + sSeparador);
                    sb.Append("CORREO PERSONAL" + sSeparador);
                    sb.Append("TELEFONOS" + sSeparador);
                    sb.Append("ESTADO CIVIL" + sSeparador);
                    sb.Append("TNOM" + sSeparador);
                    sb.Append("NOMBRE TNOM" + sSeparador);
                    sb.Append("CLASE" + sSeparador);
                    sb.Append("CLASE EMPLEADO" + sSeparador);
                    sb.Append("FECHA INGRESO" + sSeparador);
                    sb.Append("FECHA FINAL" + sSeparador);
                    sb.Append("SUELDO BASICO" + sSeparador);
                    sb.Append("SALARIO INTEGRAL" + sSeparador);
                    sb.Append("PROCEDIMIENTO DE RETENCION" + sSeparador);
                    sb.Append("PORC-RET" + sSeparador);
                    sb.Append("COD" + sSeparador);
                    sb.Append("TIP" + sSeparador);
                    sb.Append("NUMERO DE LA CUENTA" + sSeparador);
                    sb.Append("CB" + sSeparador);
                    sb.Append("NOMBRE DE BANCO" + sSeparador);
                    sb.Append("CÓDIGO CENTRO COSTO" + sSeparador);
                    sb.Append("NOMBRE CENTRO COSTO" + sSeparador);
                    sb.Append("FEC-CARGO" + sSeparador);
                    sb.Append("COD CARGO" + sSeparador);
                    sb.Append("NOMBRE CARGO" + sSeparador);
                    sb.Append("BANDA" + sSeparador);
                    sb.Append("ENTIDAD AFP" + sSeparador);
                    sb.Append("INICIO AFP" + sSeparador);
                    sb.Append("ENTIDAD EPS" + sSeparador);
                    sb.Append("INICIO EPS" + sSeparador);
                    sb.Append("FONDO CESANTIAS" + sSeparador);
                    sb.Append("INICIO FCE" + sSeparador);
                    sb.Append("CAJA COMPENSACION" + sSeparador);
                    sb.Append("INICIO CAJACOMP" + sSeparador);
                    sb.Append("FONDO CONSTRUCCION" + sSeparador);
                    sb.Append("FONDO CONSTRUCCION 2" + sSeparador);
                    sb.Append("FONDO VOLUNTARIO" + sSeparador);
                    sb.Append("INICIO FON" + sSeparador);
                    sb.Append("FONDO VOLUNTARIO 2" + sSeparador);
                    sb.Append("INICIO FON2" + sSeparador);
                    sb.Append("FONDO VOLUNTARIO 3" + sSeparador);
                    sb.Append("INICIO FON3" + sSeparador);
                    sb.Append("ESTADO" + sSeparador);
                    sb.Append("CERTIFICADO DE VIVIENDA" + sSeparador);
                    // Last fixed label. From here on the header gets one column per concept code,
                    // matching the pivot columns that the row loop writes from ordinal 53.
                    sb.Append("CER, SALUD/ EDUCACION" + sSeparador);

                    // First command, which reads the concept codes; it is disposed before the main
                    // command is created.
                    using (IDbCommand cmBD = Motor.CrearCommand(cnBD))
                    {
						// Reads the codes of collection CONCEPINEMP. The main query's CPT join and
						// its PIVOT read the same collection, so these codes name the concepts
						// whose values become columns.
						cmBD.CommandText = @"SELECT
					                        C1.CODCONCEPTO 
					                        FROM COLECCIONCONCEPTO_TCL C1
					                        WHERE C1.CODCOLECCION = 'CONCEPINEMP'";
						
						// Codes are appended in the order the reader returns them. The query has
						// no ORDER BY, so this order is whatever the database returns, and the
						// same order is reused for both the header and the PIVOT.
						using (IDataReader drFields = cmBD.ExecuteReader())
                        {
					        while  (drFields.Read()) 
					        { 
						        // Each code is appended with a trailing comma. A single quote
						        // inside a code is doubled so that the code stays a valid SQL
						        // string literal in the Oracle IN list.
						        seleccionCol += "'" + drFields["CODCONCEPTO"].ToString().Replace("'", "''") + "',";
						        // A ']' inside a code is doubled so that the code stays a valid
						        // bracketed identifier in the other IN list.
						        columnaCol   +=  "[" + drFields["CODCONCEPTO"].ToString().Replace("]", "]]") + "],";
					        }
					        
					        // Drops the trailing comma left by the loop, so 'A1','B2', becomes
					        // 'A1','B2'. If no codes are read, the string stays empty and the
					        // PIVOT later gets an empty IN list, so CONCEPINEMP must contain at
					        // least one code.
					        if (seleccionCol.Length > 0 && seleccionCol.ToString().Substring(seleccionCol.Length - 1, 1).Equals(",")) seleccionCol	= seleccionCol.ToString().Substring(0, seleccionCol.Length - 1);
					        if (columnaCol.Length > 0 && columnaCol.ToString().Substring(columnaCol.Length - 1, 1).Equals(",")) columnaCol 		= columnaCol.ToString().Substring(0, columnaCol.Length - 1);
				        }
						
						// Picks the list that matches the database type, so the header labels
						// follow the PIVOT IN order, which is also the order of the pivot columns
						// in the result.
						string[] arrayCol = Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? seleccionCol.Split(',') : columnaCol.Split(',');
						
						// Adds one header label per entry. With an empty list, Split returns a
						// single empty entry, so one empty label is still added.
						for(int i = 0; i < arrayCol.Length; i++)
						{
                            // Removes the quoting by replacing each quote or bracket with a space,
                            // so 'A1' and [A1] both give the label " A1 ", with a space on each
                            // side; the label is not trimmed.
                            sb.Append((Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? arrayCol[i].Replace('\'', ' ') :  arrayCol[i].Replace('[',' ').Replace(']',' ')) + sSeparador);
						}
                    }

					// Applied to the header before it is written, in the same way as for data
					// lines.
					if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
					// Writes the header as the first line of the file.
					prcHerramientas.EscribirLinea(sb, true, false, 0);
				
                    using (IDbCommand cmBD = Motor.CrearCommand(cnBD))
                    {
						// VD2 is the detail (type 1 or 2) with the latest FECHAINI; it supplies
						// type, area, cost center, scheme and position. VD1 is dated at the latest
						// FECHAINI among details whose novelty code is listed under alias
						// VINCNOV_CAMCARG, and it gives FEC-CARGO. The inner GROUP BY collapses
						// join duplicates, keeping one row per CONCEPINEMP code with its summed
						// value. The PIVOT sums VALOR per code into one column each, drops VALOR
						// and CODCONCEPTO, and groups by all remaining columns, so each distinct
						// combination of them gives one line.
						cmBD.CommandText = @"SELECT
	                                                *
                                                FROM(
                                                    SELECT
                                                        E.CODEMPLEADO,
                                                        E.NUMDOCUMENTO,
                                                        EV.APELLIDO1,
                                                        EV.APELLIDO2,
                                                        EV.NOMBRES,
                                                        E.FECHANACIMIENTO,
                                                        CR.CIUDAD,
                                                        E.DIRECCION,
                                                        E.TELEFONO,
                                                        VT.CODVINCULACIONTIPO, 
                                                        VT.VINCULACIONTIPO,
                                                        AR.CODAREA,
                                                        AR.AREA,
                                                        V.FECHAINGRESOEMPRESA,
                                                        V.RETIROFECHA,
                                                        VD1.FECHAINI,
                                                        CASE WHEN (VCE.BASICOENCARGO IS NOT NULL AND VCE.BASICOENCARGO > 0)
                                                            THEN VCE.BASICOENCARGO ELSE VCE.BASICO END BASICO,
                                                        MAX(PRORET.VALOR) PROCEDIMIENTORET,
                                                        MAX(PROCRET.VALOR) PROCENTAJERET  ,
                                                        LB.TIPOCUENTA,
                                                        LB.NUMCUENTA,
                                                        CC.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        CASE WHEN VCE.CODENCARGO IS NULL 
                                                            THEN VCE.CODCARGOEMPRESA ELSE VCE.CODENCARGO END CODCARGOEMPRESA,
                                                        CASE WHEN VCE.ENCARGO IS NULL 
                                                            THEN VCE.CARGOEMPRESA ELSE VCE.ENCARGO END CARGOEMPRESA,
                                                        CASE WHEN VCE.GRADOENCARGO IS NULL
                                                            THEN VCE.GRADO ELSE VCE.GRADOENCARGO END GRADO,
                                                        UFP.FONDO AFP,
                                                        UFP.FECHAEFECTIVA FECHAAFP,
                                                        UFS.FONDO EPS,
                                                        UFS.FECHAEFECTIVA FECHAEPS,
                                                        UFC.FONDO CESANTIAS,
                                                        UFC.FECHAEFECTIVA FECHACESANTIAS,
                                                        UFA.FONDO AFC,
                                                        UFA2.FONDO AFC2,
                                                        UFV.FONDO VOLUNTARIO,
                                                        UFV.FECHAEFECTIVA FECHAVOLUNTARIO,
                                                        UFV1.FONDO VOLUNTARIOI,
                                                        UFV1.FECHAEFECTIVA FECHAVOLUNTARIOI,
                                                        UFV2.FONDO VOLUNTARIOII,
                                                        UFV2.FECHAEFECTIVA FECHAVOLUNTARIOII,
                                                        VE.VINCULACIONESTADO,
                                                        NP1.VALOR DESCI,
                                                        NP2.VALOR DESSE,
                                                        LB.CODBANCO,
                                                        B.BANCO,
                                                        UFCC.FONDO CAJACOMPENSACION,
                                                        UFCC.FECHAEFECTIVA FECHACAJACOMPENSACION,
                                                        CPT.VALOR,
                                                        CPT.CODCONCEPTO,
        
                                                        CN.CIUDAD LUGARNACIMIENTO,
                                                        " + Motor.Sql.Owner() + @"DIFERENCIADIAS_FRCL(E.FECHANACIMIENTO, " + Motor.Sql.Now() + @", 7) EDAD, 
                                                        EC.ESTADOCIVIL,
                                                        E.GRUPOSANGUINEO,
                                                        E.EMAIL,
                                                        E.EMAILPERSONAL 
        
                                                        FROM Empleado_TPP E 
                                                        INNER JOIN EMPLEADO_VIPP EV
                                                            ON E.CODEMPLEADO = EV.CODEMPLEADO
                                                        LEFT JOIN CIUDAD_TH CR
                                                            ON E.CODCIUDADRESIDENCIA = CR.CODCIUDAD
                                                        LEFT JOIN CIUDAD_TH CN
                                                            ON E.CODCIUDADNACIMIENTO = CN.CODCIUDAD
                                                        LEFT JOIN ESTADOCIVIL_TPP EC
                                                            ON E.CODESTADOCIVIL = EC.CODESTADOCIVIL
                                                        INNER JOIN VINCULACION_TPP V
                                                            ON E.CODEMPLEADO = V.CODEMPLEADO
                                                        INNER JOIN VINCULACIONDET_TPP VD1
                                                            ON V.NUMVINCULACION = VD1.NUMVINCULACION 
                                                            AND VD1.FECHAINI IS NOT NULL
                                                            AND VD1.TIPOREG IN ( 1, 2) 
                                                            AND VD1.FECHAINI = 
                                                                ( 
                                                                    SELECT MAX(V1.FECHAINI) 
                                                                        FROM VINCULACIONDET_TPP V1, 
                                                                            ALIASNUMERODET_TH AN 
                                                                        WHERE V1.NUMVINCULACION = VD1.NUMVINCULACION 
                                                                        AND V1.FECHAINI IS NOT NULL
                                                                        AND V1.TIPOREG IN (1 , 2)
                                                                        AND AN.CODALIASNUMERO = 'VINCNOV_CAMCARG'
                                                                        AND AN.CODENTRADA = " + Motor.Sql.ConvChar("V1.CODVINCULACIONNOVEDAD") + @" 
                                                                )
                                                        INNER JOIN VINCULACIONDET_TPP VD2
                                                            ON V.NUMVINCULACION = VD2.NUMVINCULACION 
                                                            AND VD2.FECHAINI IS NOT NULL
                                                            AND VD2.TIPOREG IN ( 1, 2) 
                                                            AND VD2.FECHAINI = 
                                                                ( 
                                                                    SELECT MAX(V1.FECHAINI) 
                                                                        FROM VINCULACIONDET_TPP V1
                                                                        WHERE V1.NUMVINCULACION = VD2.NUMVINCULACION 
                                                                        AND V1.FECHAINI IS NOT NULL
                                                                        AND V1.TIPOREG IN (1 , 2)
                                                                )
                                                        INNER JOIN VINCULACIONTIPO_TPP VT
                                                            ON VD2.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO
                                                        INNER JOIN AREA_TPP AR
                                                            ON VD2.CODAREA = AR.CODAREA
                                                        INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VCE
                                                            ON VD2.NUMVINCULACION = VCE.NUMVINCULACION
                                                            AND VD2.VINCULACIONDET = VCE.VINCULACIONDET
                                                        LEFT JOIN 
                                                        (
                                                            SELECT LI.NUMVINCULACION,
                                                            LI.VALOR
                                                            FROM LIQUIDACION_TCL LI
                                                            INNER JOIN COLECCIONCONCEPTO_TCL CC
                                                                ON LI.CODCONCEPTO = CC.CODCONCEPTO
                                                                AND LI.CLASECONCEPTO = CC.CLASECONCEPTO
                                                                AND CC.CODCOLECCION = 'PRORT'
                                                                AND LI.CODNOMINA =  " + Motor.CrearParam(cmBD, "Liquidacion") + @"
                                                            INNER JOIN GRUPOPROCEDENCIADET_TCL P
                                                                ON LI.CODPROCEDENCIA = P.CODPROCEDENCIA
                                                                AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmBD, "Procedencias") + @"
                                                        ) PRORET 
                                                            ON PRORET.NUMVINCULACION = V.NUMVINCULACION
                                                        LEFT JOIN 
                                                        (
                                                            SELECT LI.NUMVINCULACION,
                                                            LI.VALOR
                                                            FROM LIQUIDACION_TCL LI
                                                            INNER JOIN COLECCIONCONCEPTO_TCL CC
                                                                ON LI.CODCONCEPTO = CC.CODCONCEPTO
                                                                AND LI.CLASECONCEPTO = CC.CLASECONCEPTO
                                                                AND CC.CODCOLECCION = 'PORCENT'
                                                                AND LI.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @"
                                                            INNER JOIN GRUPOPROCEDENCIADET_TCL P
                                                                ON LI.CODPROCEDENCIA = P.CODPROCEDENCIA
                                                                AND P.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                                                        ) PROCRET 
                                                            ON PROCRET.NUMVINCULACION = V.NUMVINCULACION
                                                        INNER JOIN LIQUIDACIONBASE_TCL LB
                                                            ON V.NUMVINCULACION = LB.NUMVINCULACION
                                                            AND LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                        INNER JOIN CENTROCOSTO_TPP CC
                                                            ON VD2.CODCENTROCOSTO = CC.CODCENTROCOSTO
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFS
                                                            ON V.CODEMPLEADO = UFS.CODEMPLEADO
                                                            AND UFS.CODFONDOTIPO = 1
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFP 
                                                            ON V.CODEMPLEADO = UFP.CODEMPLEADO
                                                            AND UFP.CODFONDOTIPO = 2
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFC 
                                                            ON V.CODEMPLEADO = UFC.CODEMPLEADO
                                                            AND UFC.CODFONDOTIPO = 9
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFA 
                                                            ON UFA.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFA.CODFONDOTIPO = 6
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFA2 
                                                            ON UFA2.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFA2.CODFONDOTIPO = 7
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFV 
                                                            ON UFV.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFV.CODFONDOTIPO = 4
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFV1
                                                            ON UFV1.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFV1.CODFONDOTIPO = 20
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFV2 
                                                            ON UFV2.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFV2.CODFONDOTIPO = 21
                                                        LEFT JOIN ULTIMOFONDOXVINCULACION_VRPP UFCC 
                                                            ON UFCC.CODEMPLEADO = V.CODEMPLEADO
                                                            AND UFCC.CODFONDOTIPO = 5
                                                        INNER JOIN VINCULACIONESTADO_TPP VE
                                                            ON V.CODVINCULACIONESTADO = VE.CODVINCULACIONESTADO
                                                        LEFT JOIN (
                                                                SELECT
                                                                    V.CODEMPLEADO,
                                                                    SUM(NP.VALOR) VALOR
                                                                FROM
                                                                    NOVPERIODICA_TCL NP,
                                                                    LIQUIDACIONBASE_TCL LB,
                                                                    VINCULACION_TPP V
                                                                WHERE
                                                                    NP.NUMVINCULACION = V.NUMVINCULACION
                                                                    AND LB.NUMVINCULACION = V.NUMVINCULACION
                                                                    AND NP.FECHAINI <= LB.FECHAFIN
                                                                    AND (
                                                                        NP.FECHAFIN >= LB.FECHAINI
                                                                        OR NP.FECHAFIN IS NULL
                                                                    )
                                                                    AND NP.CODCONCEPTO = 'DESCI'
                                                                    AND LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                                GROUP BY
                                                                    V.CODEMPLEADO
                                                            ) NP1 ON NP1.CODEMPLEADO = V.CODEMPLEADO
                                                        LEFT JOIN (
                                                            SELECT
                                                                V.CODEMPLEADO,
                                                                SUM(NP.VALOR) VALOR
                                                            FROM
                                                                NOVPERIODICA_TCL NP,
                                                                LIQUIDACIONBASE_TCL LB,
                                                                VINCULACION_TPP V
                                                            WHERE
                                                                NP.NUMVINCULACION = V.NUMVINCULACION
                                                                AND LB.NUMVINCULACION = V.NUMVINCULACION
                                                                AND NP.FECHAINI <= LB.FECHAFIN
                                                                AND (
                                                                    NP.FECHAFIN >= LB.FECHAINI
                                                                    OR NP.FECHAFIN IS NULL
                                                                )
                                                                AND NP.CODCONCEPTO = 'DESSE'
                                                                AND LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                            GROUP BY
                                                                V.CODEMPLEADO
                                                        ) NP2 ON NP2.CODEMPLEADO = V.CODEMPLEADO
                                                        LEFT JOIN BANCO_TH B
                                                            ON B.CODBANCO = LB.CODBANCO
                                                        LEFT JOIN (
                                                            SELECT
                                                                NP.CODCONCEPTO,
                                                                V.NUMVINCULACION,
                                                                SUM(NP.VALOR) VALOR
                                                            FROM
                                                                NOVPERIODICA_TCL NP,
                                                                LIQUIDACIONBASE_TCL LB,
                                                                VINCULACION_TPP V
                                                            WHERE
                                                                NP.NUMVINCULACION = V.NUMVINCULACION
                                                                AND LB.NUMVINCULACION = V.NUMVINCULACION
                                                                AND NP.FECHAINI <= LB.FECHAFIN
                                                                AND (
                                                                    NP.FECHAFIN >= LB.FECHAINI
                                                                    OR NP.FECHAFIN IS NULL
                                                                )
                                                                AND NP.CODCONCEPTO IN(
                                                                    SELECT
                                                                        C1.CODCONCEPTO
                                                                    FROM
                                                                        COLECCIONCONCEPTO_TCL C1
                                                                    WHERE
                                                                        C1.CODCOLECCION = 'CONCEPINEMP'
                                                                )
                                                                AND LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                            GROUP BY
                                                                NP.CODCONCEPTO,
                                                                V.NUMVINCULACION
                                                        ) CPT ON CPT.NUMVINCULACION = V.NUMVINCULACION
                                                    WHERE EXISTS (
                                                                SELECT
                                                                    'X'
                                                                FROM
                                                                    ESQUEMAGRUPODET_TCL EG
                                                                WHERE
                                                                    EG.CODESQUEMA = VD2.CODESQUEMA
                                                                    AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmBD, "Esquemas") + @"
                                                            )
                                                        AND (
                                                            VE.CODVINCULACIONESTADO = " + Motor.CrearParam(cmBD, "Estado") + @" 
                                                            OR " + Motor.NombreParam("Estado") + @" = '9'
                                                        )
                                                    GROUP BY
                                                        E.CODEMPLEADO,
                                                        E.NUMDOCUMENTO,
                                                        EV.APELLIDO1,
                                                        EV.APELLIDO2,
                                                        EV.NOMBRES,
                                                        E.FECHANACIMIENTO,
                                                        CR.CIUDAD,
                                                        E.DIRECCION,
                                                        E.TELEFONO,
                                                        VT.CODVINCULACIONTIPO, 
                                                        VT.VINCULACIONTIPO,
                                                        AR.CODAREA,
                                                        AR.AREA,
                                                        V.FECHAINGRESOEMPRESA,
                                                        V.RETIROFECHA,
                                                        VD1.FECHAINI,
                                                        CASE WHEN(VCE.BASICOENCARGO IS NOT NULL AND VCE.BASICOENCARGO > 0)
                                                            THEN VCE.BASICOENCARGO ELSE VCE.BASICO END,
                                                        LB.TIPOCUENTA,
                                                        LB.NUMCUENTA,
                                                        CC.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        CASE WHEN VCE.CODENCARGO IS NULL
                                                            THEN VCE.CODCARGOEMPRESA ELSE VCE.CODENCARGO END,
                                                        CASE WHEN VCE.ENCARGO IS NULL
                                                            THEN VCE.CARGOEMPRESA ELSE VCE.ENCARGO END,
                                                        CASE WHEN VCE.GRADOENCARGO IS NULL
                                                            THEN VCE.GRADO ELSE VCE.GRADOENCARGO END,
                                                        UFP.FONDO,
                                                        UFP.FECHAEFECTIVA,
                                                        UFS.FONDO,
                                                        UFS.FECHAEFECTIVA,
                                                        UFC.FONDO,
                                                        UFC.FECHAEFECTIVA,
                                                        UFA.FONDO,
                                                        UFA2.FONDO,
                                                        UFV.FONDO,
                                                        UFV.FECHAEFECTIVA,
                                                        UFV1.FONDO,
                                                        UFV1.FECHAEFECTIVA,
                                                        UFV2.FONDO,
                                                        UFV2.FECHAEFECTIVA,
                                                        VE.VINCULACIONESTADO,
                                                        NP1.VALOR,
                                                        NP2.VALOR,
                                                        LB.CODBANCO,
                                                        B.BANCO,
                                                        LB.CODBANCO,
                                                        B.BANCO,
                                                        UFCC.FONDO,
                                                        UFCC.FECHAEFECTIVA,
                                                        CPT.CODCONCEPTO,
                                                        CPT.VALOR,
                                                        CN.CIUDAD,
                                                        EC.ESTADOCIVIL,
                                                        E.GRUPOSANGUINEO,
                                                        E.EMAIL,        
                                                        E.EMAILPERSONAL
	                                                ) T PIVOT(
                                                        SUM(VALOR) FOR CODCONCEPTO IN  (" + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? seleccionCol : columnaCol) + @")
	                                                ) PIVOTABLE";

						// Values are bound after the text is built. Each name was created once
						// with CrearParam at its first use and then reused through NombreParam, so
						// these names must match those calls. The XML must list the Params in this
						// order: 0 Liquidacion, 1 Esquemas, 2 Procedencias, 3 Estado. Liquidacion
						// selects the payroll for LIQUIDACIONBASE, which is an inner join, so
						// employees with no row in that payroll are left out; it also selects the
						// payroll for the retention values and the novelty sums.
						Motor.ValorParam(cmBD, "Liquidacion", ResultadoParametro(0));
						// Esquemas keeps only employees whose latest detail's scheme
						// (VD2.CODESQUEMA) belongs to this scheme group.
						Motor.ValorParam(cmBD, "Esquemas", ResultadoParametro(1));
						// Procedencias limits the retention procedure and percentage (PRORET,
						// PROCRET) to liquidation rows whose origin is in this group. Employees
						// with no such rows still appear, with those fields empty.
						Motor.ValorParam(cmBD, "Procedencias", ResultadoParametro(2));
						// Estado filters on the link state, except that the value '9' matches
						// every state through the OR in the WHERE clause.
						Motor.ValorParam(cmBD, "Estado", ResultadoParametro(3));

                        // DBNull values read through GetValue(...).ToString() become empty
                        // strings, so null text and numeric fields produce empty fields.
                        using (IDataReader drRead = cmBD.ExecuteReader())
                        {
					        // Ordinals below count the query's output after the PIVOT. The inner
					        // select lists 55 columns and the PIVOT drops VALOR and CODCONCEPTO,
					        // so ordinals 0 to 46 keep their inner positions, LUGARNACIMIENTO to
					        // EMAILPERSONAL move to 47 to 52, and the concept columns start at 53.
					        while (drRead.Read ()) {
						        dPosIni++;
                                // Ordinal 14 is V.RETIROFECHA, written under FECHA FINAL.
                                if (drRead.IsDBNull(14)) sFecIngre = ""; else sFecIngre = drRead.GetDateTime(14).ToString(sFormated);
                                // Ordinal 27 is FECHAAFP, written under INICIO AFP.
                                if (drRead.IsDBNull(27)) sFecFin = ""; else sFecFin = drRead.GetDateTime(27).ToString(sFormated);
                                // Ordinal 29 is FECHAEPS, written under INICIO EPS.
                                if (drRead.IsDBNull(29)) AFPfec = ""; else AFPfec = drRead.GetDateTime(29).ToString(sFormated);
                                // Ordinal 31 is FECHACESANTIAS, written under INICIO FCE.
                                if (drRead.IsDBNull(31)) EPSfec = ""; else EPSfec = drRead.GetDateTime(31).ToString(sFormated);
                                // Ordinal 35 is FECHAVOLUNTARIO, written under INICIO FON.
                                if (drRead.IsDBNull(35)) CESfec = ""; else CESfec = drRead.GetDateTime(35).ToString(sFormated);
                                // Ordinal 37 is FECHAVOLUNTARIOI, written under INICIO FON2.
                                if (drRead.IsDBNull(37)) CAJAfec = ""; else CAJAfec = drRead.GetDateTime(37).ToString(sFormated);
                                // Ordinal 39 is FECHAVOLUNTARIOII, written under INICIO FON3.
                                if (drRead.IsDBNull(39)) FONDOfec = ""; else FONDOfec = drRead.GetDateTime(39).ToString(sFormated);
                                // Ordinal 46 is FECHACAJACOMPENSACION, written under INICIO
                                // CAJACOMP.
                                if (drRead.IsDBNull(46)) FONDO3fec = ""; else FONDO3fec = drRead.GetDateTime(46).ToString(sFormated);

						        // A new builder for each row, so no text carries over from the
						        // header or from the previous row.
						        sb = new StringBuilder();

						        // Fields are appended in header order, not ordinal order. For
						        // example, EDAD (48), LUGAR DE NACIMIENTO (47) and GRUPO SANGUINEO
						        // (50) are read from the columns that follow the fixed part of the
						        // select.
						        sb.Append(drRead.GetValue(0).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(1).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(2).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(3).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(4).ToString() + sSeparador);
						        // Birth date, read with GetDateTime without the null check used
						        // for the dates above; it expects a value, and a null makes
						        // GetDateTime throw, which ends the run in the catch.
						        sb.Append(drRead.GetDateTime(5).ToString(sFormated) + sSeparador);
						        sb.Append(drRead.GetValue(48).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(6).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(47).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(50).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(7).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(51).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(52).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(8).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(49).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(9).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(10).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(11).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(12).ToString() + sSeparador);
						        // Company entry date, with the same expectation of a non-null
						        // value as the birth date.
						        sb.Append(drRead.GetDateTime(13).ToString(sFormated) + sSeparador);
						        sb.Append(sFecIngre  + sSeparador);
						        // Tipo de vinculación 2: el básico va en salario integral
						        if (decimal.Parse(drRead.GetValue(9).ToString()) != 2) {
							        // Ordinal 16 is the basic salary: the assignment basic when it
							        // is positive, otherwise the regular basic. Ordinal 9 is
							        // parsed as a decimal, so type 1 gives "value;;" and type 2
							        // gives ";value;". A null or non-numeric type makes
							        // decimal.Parse throw, which ends the run in the catch.
							        sb.Append(drRead.GetValue(16).ToString() + sSeparador);
							        sb.Append(""  + sSeparador);
						        } else {
							        sb.Append(""  + sSeparador);
							        sb.Append(drRead.GetValue(16).ToString() + sSeparador);
						        }
						        // Retention procedure and percentage, each the MAX over the
						        // matching liquidation rows of the given payroll and origin group;
						        // empty when no rows match.
						        sb.Append(drRead.GetValue(17).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(18).ToString() + sSeparador);
						        // Validación Tipo de pago
						        if (!drRead.IsDBNull(19)) sb.Append("SIN" + sSeparador); else sb.Append("CON" + sSeparador);
						        // Ordinal 19 is LB.TIPOCUENTA. The COD field before it is "SIN"
						        // when this value is present and "CON" when it is null.
						        sb.Append(drRead.GetValue(19).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(20).ToString() + sSeparador);
						        // Bank code and name come from ordinals 43 and 44 and are written
						        // after the account number, to match the CB and NOMBRE DE BANCO
						        // labels.
						        sb.Append(drRead.GetValue(43).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(44).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(21).ToString() + sSeparador);
                                sb.Append(drRead.GetValue(22).ToString() + sSeparador);
                                // Ordinal 15 is VD1.FECHAINI, the FEC-CARGO date; the join
                                // requires it to be non-null.
                                sb.Append(drRead.GetDateTime(15).ToString(sFormated) + sSeparador);
						        sb.Append(drRead.GetValue(23).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(24).ToString() + sSeparador);
						        // Ordinals 23 to 25 hold the assignment (ENCARGO) code, name and
						        // grade when they are present, otherwise those of the regular
						        // position.
						        sb.Append(drRead.GetValue(25).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(26).ToString() + sSeparador);
						        // Written under INICIO AFP; see the ordinal note where sFecFin is
						        // set.
						        sb.Append(sFecFin + sSeparador);
						        sb.Append(drRead.GetValue(28).ToString() + sSeparador);
						        sb.Append(AFPfec + sSeparador);
						        sb.Append(drRead.GetValue(30).ToString() + sSeparador);
						        sb.Append(EPSfec + sSeparador);
						        // Ordinal 45 is CAJACOMPENSACION, followed by its date from
						        // ordinal 46.
						        sb.Append(drRead.GetValue(45).ToString() + sSeparador);
						        sb.Append(FONDO3fec + sSeparador);
						        // Ordinals 32 and 33 are the AFC and AFC2 fund names, written
						        // under the two FONDO CONSTRUCCION labels; neither has a date
						        // column.
						        sb.Append(drRead.GetValue(32).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(33).ToString() + sSeparador);
						        // Ordinals 34, 36 and 38 are the three VOLUNTARIO fund names, each
						        // followed by its date.
						        sb.Append(drRead.GetValue(34).ToString() + sSeparador);
						        sb.Append(CESfec + sSeparador);
						        sb.Append(drRead.GetValue(36).ToString() + sSeparador);
						        sb.Append(CAJAfec.ToString() + sSeparador);
						        sb.Append(drRead.GetValue(38).ToString() + sSeparador);
						        sb.Append(FONDOfec + sSeparador);
						        // Ordinal 40 is the link state name. Ordinals 41 and 42 are the
						        // per-employee sums of DESCI and DESSE periodic novelties that
						        // overlap the payroll's period, and are empty when there are none.
						        sb.Append(drRead.GetValue(40).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(41).ToString() + sSeparador);
						        sb.Append(drRead.GetValue(42).ToString() + sSeparador);
						        // Writes one field per pivot column, in the order of the header's
						        // concept labels. A null (no overlapping novelty for that concept)
						        // prints "0". Other values are rounded to two decimals with
						        // Math.Round's default round-to-even rule and printed in the
						        // current culture, so 10.125 gives 10.12 and 10.135 gives 10.14.
						        for(int x = 53; x < drRead.FieldCount; x++)
    					        {
						        sb.Append((DBNull.Value.Equals(drRead[x]) ? "0" : Math.Round(Convert.ToDecimal(drRead[x]), 2).ToString())  + sSeparador);
						        }
						
						        // Same replacement as for the header, applied before
						        // GenerarNodoGuia and before the line is written.
						        if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
						        // Called while the reader is positioned on the current row, before
						        // that row's line is written.
						        prcHerramientas.GenerarNodoGuia(drRead);
						        prcHerramientas.EscribirLinea(sb, true, false, 0);
					        }
				        }
						
						// Generando archivo
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					    // Must come after the last EscribirLinea and before InsertarArchivoPlano.
					    prcHerramientas.TerminarGeneracionArchivo();
						
						// Ubicando archivo
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
						// Receives the same bArchivoBase as at the start, the request code and the
						// "TXT" type, after the file has been finished.
						prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

						// Reached only when every earlier step succeeded; this is the only place
						// that sets the request to Terminado.
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
	        } catch (Exception ex) {
		        // Failures from connecting, from either query, from parameter parsing or from
		        // writing all end here. The request is set to Error with the full exception text,
		        // and nothing is rethrown.
		        UtilHG.EventoCatch(ex);
		        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            } finally {
                // After a normal end, the using block has already disposed the connection; this
                // check covers paths where it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
		/// <summary>
		/// Must run before Ejecutar. It stores the parameter XML, the request code and the two
		/// output flags that Ejecutar reads, and records the request as in process with the message
		/// "Iniciando...".
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
			sParamXML		= ParamXML;
			CodPeticion		= pCodPeticion;

			bCterEspeciales	= CterEspeciales;
			bArchivoBase	= ArchivoBase;
			
			// Creates a new PeticionBD, replacing the one from the constructor, before the first
			// state change.
			bdPeticion		= new EVROLIN.HG.BD.PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
		}
		#endregion

		#region Private/protected methods and funtions 
		/// <summary>
		/// Returns the value of the Param at zero-based position iIndex under
		/// PeticionReporte/Params in sParamXML: a DateTime when its TipoDato is "F", a string
		/// otherwise. The XML is parsed again on every call. A missing element makes a lookup
		/// return null, and the next member access throws; Ejecutar's catch then records the error.
		/// </summary>
		private object ResultadoParametro(int iIndex) {
			decimal iCodigo;
			object oValores;
			string sTipoDato;

			System.Xml.XmlDocument xDoc	= new System.Xml.XmlDocument();
			xDoc.LoadXml(sParamXML);

			System.Xml.XmlNode peticion		= xDoc.GetElementsByTagName("PeticionReporte")[0];
			System.Xml.XmlNode xCodigo		= peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			// Cod must parse as a decimal in the current culture, or the call throws.
			iCodigo = decimal.Parse(xCodigo.SelectSingleNode("Cod").InnerText);
			sTipoDato = xCodigo.SelectSingleNode("TipoDato").InnerText.ToString();

			// Dates must be written as yyyy/MM/dd. With a null provider, ParseExact uses the
			// current culture, so the '/' in the pattern must match that culture's date separator.
			if (sTipoDato == "F")
				oValores = DateTime.ParseExact(xCodigo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				oValores = xCodigo.SelectSingleNode("Valor").InnerText.ToString();

			return oValores;
		}
		#endregion
	}
}

/*
 * Builds a fixed-width text file of accounting entries from payroll settlement data and records
 * the progress of a report request while it runs. The caller runs Inicializar first: it stores the
 * parameter XML and the request code and creates the request-status object. Ejecutar then reads
 * its eight positional parameters through ResultadoParametro and picks one of two UNION ALL
 * queries. Each query returns a single preformatted column per line, and Ejecutar streams those
 * rows into HerramientasReportes. The request state moves from "Iniciando..." to in process, then
 * to finished or to error with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Xml;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL.TestPlanosHumano
{
    /// <summary>
    /// Plain-file generator driven by a report request. Its state is spread over fields set by the
    /// constructor and by Inicializar, so one instance serves one request: Inicializar must run
    /// before Ejecutar, because Ejecutar uses bdPeticion and the stored parameter XML.
    /// </summary>
    class ArchivoVeltenexV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Raw parameter XML stored by Inicializar. ResultadoParametro parses it again on every
        /// call, so Ejecutar's eight parameter reads parse it eight times.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Runtime type name, set once in the constructor.
        /// </summary>
        string sNombreClase;
        string sModulo;
        /// <summary>
        /// Runtime namespace. sModulo is cut from it.
        /// </summary>
        string sEspacioNombres;
        /// <summary>
        /// Code of the request whose status is updated at every stage. It is also the key under
        /// which the finished file is stored.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so both
        /// calls see the same flag.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Created in Inicializar and null until then. Every status change in Ejecutar, including
        /// the one in its catch, goes through it.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Set in Inicializar by deserializing the same XML that ResultadoParametro reads node by
        /// node.
        /// </summary>
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// Held as a field rather than a local so the finally block in Ejecutar can still reach the
        /// connection after the using block.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// Holds the output file while it is being built: one instance receives the start, every
        /// line, the end and the storage call, in that order.
        /// </summary>
        HerramientasReportes prcHerramientas;

        public UtilHG Funcion;
        

        /// <summary>
        /// Passes the engine to BaseBD, then builds the helpers that depend on this.Motor. Nothing
        /// here touches the database or the request; that starts in Inicializar.
        /// </summary>
        public ArchivoVeltenexV2(Motor MotorBD)
            : base(MotorBD)
        {
            // Built on the same engine as this object, so the file helpers reach the same
            // database.
            this.prcHerramientas = new HerramientasReportes(this.Motor);

            this.sNombreClase = this.GetType().Name;
            this.sEspacioNombres = this.GetType().Namespace;
            // Keeps the last two characters of the namespace. For this namespace, which ends in
            // "Humano", the value is "no". A namespace shorter than two characters would make
            // Substring throw.
            this.sModulo = this.sEspacioNombres.Substring(this.sEspacioNombres.Length - 2);
            this.Funcion = new UtilHG();

        }

        /// <summary>
        /// The object argument is ignored and the work is done by the parameterless overload. This
        /// form matches delegate shapes that take a single object, such as ParameterizedThreadStart
        /// or WaitCallback.
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Reads the parameters, opens a connection, builds one of two SQL texts and streams each
        /// result row as a line of the file. The file is stored only if at least one row came back.
        /// With no rows, nothing is written but the request is still marked finished. Any
        /// exception, including a parameter that fails to parse, is logged and turns into an Error
        /// state carrying the full exception text.
        /// </summary>
        public void Ejecutar()
        {

            // Used both as the generated file's name and, with "XML" appended, as the name of its
            // companion.
            string NombreReporte = "ArchivoVeltenexV2";
            string reporteConcepto = "LIQUIDACION_TCL";

            StringBuilder CadenaArchivo = new StringBuilder();
            String sNombreArchivo = String.Empty;
            // Line counter threaded through EscribirLinea: each call receives the previous return
            // value and returns the next one.
            long lNumeroPartida = 0;
            // Count of rows read. Zero means the file was never started, which also decides
            // whether it is finished and stored after the loop.
            decimal iContador = 0;

            try
            {

                // Parameters are positional: index 0 is the area, 1 the cost-center prefix, 2 the
                // settlement, 3 the date, 4 the operation document type, 5 the description, 6 the
                // optional group and 7 the query selector. A non-numeric area makes long.Parse
                // throw, which lands in the catch.
                long CodArea = long.Parse(this.ResultadoParametro(0).ToString());
                String CodCentroCosto = this.ResultadoParametro(1).ToString();
                String Liquidacion = this.ResultadoParametro(2).ToString();
                // Values spliced into the SQL as text literals have every single quote doubled so
                // they stay inside their quotes. The bound parameters use the raw Liquidacion
                // instead.
                String LiquidacionSql = Liquidacion.Replace("'", "''");
                // The cast only works when the parameter's TipoDato is "F", because only then does
                // ResultadoParametro return a DateTime; any other type makes it a string and the
                // cast throws.
                String Fecha = ((DateTime)this.ResultadoParametro(3)).ToShortDateString();
                string conceptoCompesar = this.ResultadoParametro(4).ToString().Replace("'", "''");
                String DescripcionContable = this.ResultadoParametro(5).ToString().Replace("'", "''");
                long? CodGrupoProcedencia = null;
                string sCodGrupoProcedencia = this.ResultadoParametro(6).ToString();
                // Blank or whitespace text leaves the group as null, and null turns off the group
                // filter. Text that is not a number makes long.Parse throw.
                if (!string.IsNullOrWhiteSpace(sCodGrupoProcedencia))
                    CodGrupoProcedencia = long.Parse(sCodGrupoProcedencia);
                // Exactly "1" selects the income, deductions and net-pay query. Any other text,
                // including an empty one, selects the debit and credit query for 'A' concepts.
                string paramNro = this.ResultadoParametro(7).ToString();

                // Reads configuration 6108 with an empty default. The SQL compares against the
                // same setting on its own through CONFIGURACION_FRH(6108).
                string paramCC_Neto = Motor.LeerConfiguracion(6108, "");


                using (cnBD = this.Motor.CrearConnection())
                {
                cnBD.Open();

                // Marks the request as in process before the query is built. The loop later
                // overwrites this message with row counts.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");


                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {


                    // Every SELECT in both branches yields a single column, DATOS, already
                    // formatted as a whole line. RPAD and LPAD fix each field's width and cut
                    // longer values to that width; the dates are 10 characters as dd/mm/yyyy. When
                    // every piece is non-null, the widths add up to 407 characters. Each branch
                    // puts a UNION ALL between its parts, so lines from different parts are all
                    // kept, even when identical.
                    if (paramNro == "1")
                    {
                        // First part, income concepts ('I'): one line per area, debit account,
                        // cost-center aliases, resolved NIT and Doc SOP. The NIT is the concept's
                        // VELTENEXNITXCONCEPT alias, else the third party's NIT, else the cost
                        // center's VELTENEXNITXFF alias. Doc SOP is the VELTENEXDOCSOPXNIT alias
                        // of the third party's own NIT, or 'OCXC' for 'F' third-party concepts,
                        // else 'RNSP'. The amount is the sum with "00" appended: 1500000 becomes
                        // "150000000". A sum of zero or less is written as "0". The due date is
                        // twelve months after the operation date.
                        cmd.CommandText = "SELECT "

                        //Cuenta
                        + " RPAD(NVL(ALIASNUMERO_FRH('VELTENEXTIPODOCXFF',VD.CODAREA),' '),4,' ') || "
                        //Centro de Costo

                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO),' '),4,' ') || "

                        //Tipo Doc OP
                        + "RPAD('" + conceptoCompesar + "',8,' ') ||  "

                        //Fecha Op
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        + "RPAD(NVL(L.CTADEBITO,' '),16,' ') || "

                        //UEN
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO),' '),16,' ') || "

                        //Nit
                        + "RPAD(NVL(CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END,' '),16,' ') || "


                        //DOC SOP
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT',T.NIT), CASE WHEN L.TIPOCONCEPTO = 'I' AND C.TIPOTERCERO = 'F' THEN 'OCXC' ELSE 'RNSP' END),4,' ') || "

                        //Nro Doc SOP
                        + "RPAD(NVL('" + LiquidacionSql + "',' '),16,' ') || "

                        //Contador
                        + "RPAD('1',2,' ') || "

                        //Filler
                        + "RPAD(' ',2,' ') || "

                        //Fecha SOl
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') ||"

                        //Fecha Vencimiento
                        + "TO_CHAR(ADD_MONTHS(" + this.Motor.Sql.Fecha(Fecha) + ",12),'dd/mm/yyyy') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Vlr Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Tasa Cambio
                        + " LPAD('0',8,' ') || "

                        //Filler
                        + "LPAD('0',16,' ') || "

                        //Vlr Base IVA
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Retencion
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Comp Costo
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Costo Gasto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo GAsto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo Gasto
                        + "LPAD( "
                        + "CASE WHEN SUM(L.VALOR) > 0 THEN TO_CHAR(SUM(L.VALOR)) || '00' "
                        + "ELSE '0' END,17,' ') || "

                        //Filler
                        + "LPAD('0',17,' ') || "

                        //Descripcion
                        + "RPAD(NVL('" + DescripcionContable + "',' '),64,' ') || "

                        + "RPAD('FGNS',4,' ') || "

                        //Filler
                        + "RPAD(' ',4,' ') || "
                        + "RPAD(' ',16,' ') || "
                        + "RPAD(' ',4,' ') || "
                        + "LPAD('0',17,' ') DATOS "

                        + "FROM " 
                        + " VINCULACIONDET_TPP VD, " // CODESQUEMA, CODAREA, CODCENTROCOSTO
                        + " LIQUIDACIONBASE_TCL LB, " // CODEMPLEADO, CODBANCO, CODMONEDA
                        + " LIQUIDACION_TCL L "; //CODTERCERO, CODCONCEPTO, NUMLIQUIDACION
                        // Only a group code above zero adds this join. Null, zero or a negative
                        // code leaves every origin in. The join sits right after LIQUIDACION_TCL
                        // L, so its ON clause can refer to L, and it keeps only rows whose origin
                        // belongs to the chosen group. Its first use goes through CrearParam with
                        // the command; later uses in this text call NombreParam with only the
                        // name.
                        if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                            cmd.CommandText += "\r\n                                                    "
                                             + "INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA"
                                             + " AND GP.CODGRUPOPROCEDENCIA = " + this.Motor.CrearParam(cmd, "CodGrupoProcedencia") + " ";
                        // The LEFT JOIN keeps settlement rows with no third party. T.NIT is then
                        // null, so the NIT expression falls back to the cost center's alias. Every
                        // non-aggregated expression of the SELECT is repeated in the GROUP BY, so
                        // editing one without the other makes Oracle reject the query. The
                        // cost-center parameter is followed by '%' and acts as a prefix: "01"
                        // matches "01" and "0105". As in the other branch, the first use of each
                        // parameter goes through CrearParam and later uses go through NombreParam.
                        cmd.CommandText += "LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO, CONCEPTO_TCL C "

                        + "WHERE LB.NUMVINCULACION = VD.NUMVINCULACION "
                        + " AND  LB.VINCULACIONDET = VD.VINCULACIONDET "
                        + " AND  LB.NUMVINCULACION = L.NUMVINCULACION "
                        + " AND  LB.CODNOMINA = L.CODNOMINA "
                        + " AND  C.CODCONCEPTO = L.CODCONCEPTO "

                        + " AND  LB.CODNOMINA = " + this.Motor.CrearParam(cmd, "Liquidacion") + " "
                        + " AND  VD.CODAREA =  " + this.Motor.CrearParam(cmd, "CodArea") + " "
                        + " AND  VD.CODCENTROCOSTO LIKE " + this.Motor.CrearParam(cmd, "CodCentroCosto") + this.Motor.Sql.Concat() + "'%' "
                        + " AND L.TIPOCONCEPTO IN('I') "

                        + "GROUP BY VD.CODAREA, L.CTADEBITO,  ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO), ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO), CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END,"

                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT',T.NIT), CASE WHEN L.TIPOCONCEPTO = 'I' AND C.TIPOTERCERO = 'F' THEN 'OCXC' ELSE 'RNSP' END),4,' ') "
                        + "UNION ALL "
                        + "SELECT "

                        //Cuenta"
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXTIPODOCXFF',VD.CODAREA),' '),4,' ') || "

                        //Centro de Costo"
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO),' '),4,' ') || "

                        //Tipo Doc OP
                        + "RPAD('" + conceptoCompesar + "',8,' ') || "

                        //Fecha Op
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        + "RPAD(NVL(L.CTACREDITO,' '),16,' ') || "

                        //UEN
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO),' '),16,' ') || "

                        //Nit
                        + "RPAD(NVL(CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END,' '),16,' ') || "

                        //DOC SOP
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT', CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END),'RNSP'),4,' ') || "

                        //Nro Doc SOP
                        + "RPAD(Case when ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT', CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + " WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT)"
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END) is not null then ALIASNUMERO_FRH('VELTENEXCONCEPTOCXC',L.CODCONCEPTO) else '" + LiquidacionSql + "'  end ,16,' ')||"

                        //COntador
                        + "RPAD('1',2,' ') || "

                        //Filler
                        + "RPAD(' ',2,' ') || "

                        //Fecha Sol
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        //Fecha Vencimiento
                        + "TO_CHAR(ADD_MONTHS(" + this.Motor.Sql.Fecha(Fecha) + ",12),'dd/mm/yyyy') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Vlr otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Tasa de Cambio
                        + " LPAD('0',8,' ') || "

                        //Filler
                        + "LPAD('0',16,' ') || "

                        //Vlr Base IVA
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Retencion
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Comp Costo
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Costo Gasto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo GAsto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "LPAD('0',17,' ') || "

                        //Base Costo Gasto
                        + "LPAD( "
                        + "CASE WHEN SUM(L.VALOR) > 0 THEN TO_CHAR(SUM(L.VALOR)) || '00' "
                        + "ELSE '0' END,17,' ') || "

                        //Descripcion
                        + "RPAD(NVL('" + DescripcionContable + "',' '),64,' ') || "

                        + "RPAD('FGNS',4,' ') || "

                        //Filler
                        + "RPAD(' ',4,' ') || "
                        + "RPAD(' ',16,' ') || "
                        + "RPAD(' ',4,' ') || "
                        + "LPAD('0',17,' ') DATOS "

                        + "FROM "
                        + " VINCULACIONDET_TPP VD " // CODESQUEMA, CODAREA, CODCENTROCOSTO
                        + " INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND "
                        + " LB.VINCULACIONDET = VD.VINCULACIONDET " // CODEMPLEADO, CODBANCO, CODMONEDA
                        + "INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND "
                        + " LB.CODNOMINA = L.CODNOMINA " //CODTERCERO, CODCONCEPTO, NUMLIQUIDACION

                        //VELTENEXNITXCONCEPT de LIQUIDACION_TCL
                        //Si Tercero tiene registro
                        //VELTENEXNITXFF de Vinculaciondet_TPP.CODCENTROCOSTO
                        + "LEFT JOIN LISTAVALOR_TH LV ON LV.VALOR3 = VD.CODCENTROCOSTO AND "
                        + " LV.VALOR4 = L.CTACREDITO AND "
                        + " LV.CODLISTAVALOR = 'VeltenexNitXEmbargo' "
                        + "LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO "

                        + "LEFT JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO AND "
                        + " CC.CODCOLECCION = 'VELTENEXEMBARGOS' "

                        + "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO ";
                        // Same group filter as in the income part. It reuses the parameter already
                        // created there, so it only calls NombreParam here.
                        if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                            cmd.CommandText += "\r\n                                                      "
                                             + "INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA"
                                             + " AND GP.CODGRUPOPROCEDENCIA = " + this.Motor.NombreParam("CodGrupoProcedencia") + " ";
                        // Deduction lines post each grouping to its credit account. When the
                        // resolved NIT has a Doc SOP alias, the document number is the concept's
                        // VELTENEXCONCEPTOCXC alias; otherwise it is the settlement number. That
                        // whole expression is repeated in the GROUP BY so that each document
                        // number gets its own line.
                        cmd.CommandText += " WHERE LB.CODNOMINA = "
                        + this.Motor.NombreParam("Liquidacion") + " AND  "
                        + "VD.CODAREA = "
                        + this.Motor.NombreParam("CodArea") + " AND  "
                        + "VD.CODCENTROCOSTO LIKE "
                        + this.Motor.NombreParam("CodCentroCosto") + this.Motor.Sql.Concat() + "'%' AND "
                        + "L.TIPOCONCEPTO IN('D') "


                        + " GROUP BY VD.CODAREA, Case when ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT', CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + " WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT)"
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END) is not null then ALIASNUMERO_FRH('VELTENEXCONCEPTOCXC',L.CODCONCEPTO) else '" + LiquidacionSql + "'  end "
                        + " ,L.CTACREDITO, ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO), ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO), CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + " END "
                        //Correcciones Banco CC------------------------
                        + "UNION ALL "
                        + "SELECT "

                        //Cuenta"
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXTIPODOCXFF',VD.CODAREA),' '),4,' ') || "

                        //Centro de COsto
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO),' '),4,' ') || "

                        //Tipo Doc OP
                        + "RPAD('" + conceptoCompesar + "',8,' ') || "

                        //Fecha OP
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') ||"

                        //Cta Debit
                        + "RPAD(ALIASNUMERO_FRH('VELTENEXCCXFFNETO',TO_CHAR(VD.CODAREA) || CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END),'16',' ') || "

                        //UEN
                        + "RPAD(ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO),16,' ') || "

                        //NIT
                        + "RPAD(NVL(CASE WHEN(LB.CODBANCO IS NULL OR LB.CODBANCO = 0) THEN TO_CHAR(VD.CODEMPLEADO) "
                        + " WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN ALIASNUMERO_FRH('VELTENEXNITXFFNETO',TO_CHAR(VD.CODAREA) || 'D')"
                        + " WHEN NOT EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN ALIASNUMERO_FRH('VELTENEXNITXFFNETO',TO_CHAR(VD.CODAREA) || 'A') "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFFNETO',VD.CODAREA) END,' '),16,' ') || "

                        //Doc SOP
                         + "NVL(CASE WHEN ALIASNUMERO_FRH('VELTENEXCCXFFNETO',TO_CHAR(VD.CODAREA) || CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END) = CONFIGURACION_FRH(6108) "
                         + " AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'RASF'"
                         + " ELSE 'RNSP' END,'RNSP') || "
                        //Cta Credit
                        + "RPAD(NVL('" + LiquidacionSql + "',' '),16,' ') || "

                        //Contador
                        + "RPAD('1',2,' ') || "

                        //Filler
                        + "RPAD(' ',2,' ') || "

                        //Fecha Sol
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        //Fecha Vencimiento
                        + "TO_CHAR(ADD_MONTHS(" + this.Motor.Sql.Fecha(Fecha) + ",12),'dd/mm/yyyy') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Vlr Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Tasa Cambio
                        + " LPAD('0',8,' ') || "

                        //Filler
                        + "LPAD('0',16,' ') || "

                        //Vlr Base IVA
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Retencion
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Comp Costo
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Costo Gasto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo GAsto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "LPAD('0',17,' ') || "

                        //Base Costo Gasto
                        + "LPAD( "
                        + "CASE WHEN SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - SUM(CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END) > 0 THEN TO_CHAR(SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - SUM(CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END)) || '00' "
                        + "ELSE '0' END,17,' ') || "

                        //Descripcion
                        + "RPAD(NVL('" + DescripcionContable + "',' '),64,' ') || "

                        + "RPAD('FGNS',4,' ') || "

                        //Filler
                        + "RPAD(' ',4,' ') || "
                        + "RPAD(' ',16,' ') || "
                        + "RPAD(' ',4,' ') || "
                        + "LPAD('0',17,' ') DATOS "
                        + "FROM "
                        + " VINCULACIONDET_TPP VD " // CODESQUEMA, CODAREA, CODCENTROCOSTO
                        + ", LIQUIDACIONBASE_TCL LB " // CODEMPLEADO, CODBANCO, CODMONEDA
                        + ", LIQUIDACION_TCL L "//CODTERCERO, CODCONCEPTO, NUMLIQUIDACION
                        + "";
                        // Same group filter for the net-pay part. In this part the join follows
                        // the comma-separated list directly, with no line break before it.
                        if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                            cmd.CommandText += "INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA"
                                             + " AND GP.CODGRUPOPROCEDENCIA = " + this.Motor.NombreParam("CodGrupoProcedencia") + " ";
                        // Net-pay lines take both 'I' and 'D' rows and post income minus
                        // deductions. With 2,000,000 of income and 350,000 of deductions the field
                        // is "165000000", right-aligned in 17 characters; a result of zero or less
                        // is written as "0". The debit account is the VELTENEXCCXFFNETO alias of
                        // the area code followed by 'D' when the employee's schema is in the
                        // schema group given by CONFIGURACION_FRH(117), and by 'A' otherwise, so
                        // area 12 in the group looks up "12D". The NIT is the employee code when
                        // there is no bank (null or 0); otherwise it is the VELTENEXNITXFFNETO
                        // alias under the same key. Doc SOP is 'RASF' only when that account
                        // equals CONFIGURACION_FRH(6108) and the schema is in the group, and
                        // 'RNSP' otherwise. Both values are four characters, so the field keeps
                        // its width without padding. The grouping includes bank, employee and
                        // schema, so lines come out at least per employee, bank and schema.
                        cmd.CommandText += " LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO, CONCEPTO_TCL C "
                        + "WHERE LB.NUMVINCULACION = VD.NUMVINCULACION "
                        + "AND  LB.VINCULACIONDET = VD.VINCULACIONDET "
                        + "AND  LB.NUMVINCULACION = L.NUMVINCULACION "
                        + "AND  LB.CODNOMINA = L.CODNOMINA "
                        + "AND  C.CODCONCEPTO = L.CODCONCEPTO "
                        + "AND  LB.CODNOMINA = " + this.Motor.NombreParam("Liquidacion") + " "
                        + "AND  VD.CODAREA = " + this.Motor.NombreParam("CodArea") + " "
                        + "AND  VD.CODCENTROCOSTO LIKE" + this.Motor.NombreParam("CodCentroCosto") + this.Motor.Sql.Concat() + "'%' "
                        + "AND L.TIPOCONCEPTO IN('I','D') "

                        + "GROUP BY VD.CODAREA, ALIASNUMERO_FRH('VELTENEXCCXFFNETO',TO_CHAR(VD.CODAREA) || CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END), "

                        + " ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO), ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO), LB.CODBANCO, VD.CODEMPLEADO, VD.CODESQUEMA, CASE WHEN ALIASNUMERO_FRH('VELTENEXCCXFFNETO',TO_CHAR(VD.CODAREA) || CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END) = CONFIGURACION_FRH(6108)  "
                        + " AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND TO_CHAR(EGPD.CODESQUEMAGRUPO) = CONFIGURACION_FRH(117)) THEN 'RASF'"
                        + " ELSE 'RNSP' END ";
                    }
                    else
                    {
                        // Second query for 'A' concepts. It has two parts: one line per debit
                        // account, and one per credit account. In the debit part, Doc SOP is the
                        // VELTENEXDOCSOPXNIT alias of the resolved NIT, or 'RNSP' when there is
                        // none. The settlement number fills the 16-character field after it.
                        cmd.CommandText = "SELECT "

                        //Cuenta"
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXTIPODOCXFF',VD.CODAREA),' '),4,' ') || "

                        //Centro de COsto
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO),' '),4,' ') || "

                        //Tipo Doc OP
                        + "RPAD('" + conceptoCompesar + "',8,' ') || "

                        //Fecha OP
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') ||"

                        //Cta Debit
                        + "RPAD(NVL(L.CTADEBITO,' '),16,' ') || "

                        //UEN
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO),' '),16,' ') || "

                        //NIT
                        + "RPAD(NVL(CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END,' '),16,' ') || "

                        //Doc SOP
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT', CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END),'RNSP'),4,' ') || "

                        //Cta Credit
                        + "RPAD(NVL('" + LiquidacionSql + "',' '),16,' ') || "

                        //Contador
                        + "RPAD('1',2,' ') || "

                        //Filler
                        + "RPAD(' ',2,' ') || "

                        //Fecha Sol
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        //Fecha Vencimiento
                        + "TO_CHAR(ADD_MONTHS(" + this.Motor.Sql.Fecha(Fecha) + ",12),'dd/mm/yyyy') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Vlr Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Tasa Cambio
                        + " LPAD('0',8,' ') || "

                        //Filler
                        + "LPAD('0',16,' ') || "

                        //Vlr Base IVA
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Retencion
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Comp Costo
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Costo Gasto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo GAsto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo Gasto
                        + "LPAD( "
                        + "CASE WHEN SUM(CASE WHEN L.CTADEBITO IS NOT NULL THEN L.VALOR ELSE 0 END) > 0 THEN TO_CHAR(SUM(CASE WHEN L.CTADEBITO IS NOT NULL THEN L.VALOR ELSE 0 END)) || '00' "
                        + "ELSE '0' END,17,' ') || "

                        //Filler
                        + "LPAD('0',17,' ') || "

                        //Descripcion
                        + "RPAD(NVL('" + DescripcionContable + "',' '),64,' ') || "

                        + "RPAD('FGNS',4,' ') || "

                        //Filler
                        + "RPAD(' ',4,' ') || "
                        + "RPAD(' ',16,' ') || "
                        + "RPAD(' ',4,' ') || "
                        + "LPAD('0',17,' ') DATOS "
                        + " FROM "
                        + " VINCULACIONDET_TPP VD "
                        + " , LIQUIDACIONBASE_TCL LB "
                        + " , LIQUIDACION_TCL L "
                        + " ";
                        // The first reference to the group parameter in this query, so here it is
                        // created through CrearParam.
                        if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                            cmd.CommandText += " INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA"
                                             + " AND GP.CODGRUPOPROCEDENCIA = " + this.Motor.CrearParam(cmd, "CodGrupoProcedencia") + " ";
                        // Only 'A' concepts with a debit account get in. As a result, the CASE
                        // inside the SUM always adds the value here, and its sum equals the plain
                        // total of the group.
                        cmd.CommandText += " LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO"
                        + ", CONCEPTO_TCL C "
                        + "WHERE LB.NUMVINCULACION = VD.NUMVINCULACION "
                        + "AND  LB.VINCULACIONDET = VD.VINCULACIONDET "
                        + "AND  LB.NUMVINCULACION = L.NUMVINCULACION "
                        + "AND  LB.CODNOMINA = L.CODNOMINA "
                        + "AND  C.CODCONCEPTO = L.CODCONCEPTO "
                        + "AND  LB.CODNOMINA = " + this.Motor.CrearParam(cmd, "Liquidacion") + " "
                        + "AND  VD.CODAREA =  " + this.Motor.CrearParam(cmd, "CodArea") + " "
                        + "AND  VD.CODCENTROCOSTO LIKE " + this.Motor.CrearParam(cmd, "CodCentroCosto") + this.Motor.Sql.Concat() + "'%' "
                        + "AND  L.TIPOCONCEPTO IN('A') "
                        + "AND L.CTADEBITO IS NOT NULL "


                        + "GROUP BY VD.CODAREA, L.CTADEBITO, ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO), ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO), CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END "

                        //Correcciones Banco CC------------------------
                        + "UNION ALL "
                        + "SELECT "

                        //Cuenta"
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXTIPODOCXFF',VD.CODAREA),' '),4,' ') || "

                        //Centro de COsto
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO),' '),4,' ') || "

                        //Tipo Doc OP
                        + "RPAD('" + conceptoCompesar + "',8,' ') || "

                        //Fecha OP
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') || "

                        //Cta Debit
                        + "RPAD(NVL(L.CTACREDITO,' '),16,' ') || "

                        //UEN
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO),' '),16,' ') || "

                        //NIT
                        + "RPAD(NVL(CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END,' '),16,' ') || "

                        //Doc SOP
                        + "RPAD(NVL(ALIASNUMERO_FRH('VELTENEXDOCSOPXNIT', CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END),'RNSP'),4,' ') || "

                        //Cta Credit
                        + "RPAD(NVL('" + LiquidacionSql + "',' '),16,' ') || "

                        //Contador
                        + "RPAD('1',2,' ') || "

                        //Filler
                        + "RPAD(' ',2,' ') || "

                        //Fecha Sol
                        + "TO_CHAR(" + this.Motor.Sql.Fecha(Fecha) + ",'dd/mm/yyyy') ||"

                        //Fecha Vencimiento
                        + "TO_CHAR(ADD_MONTHS(" + this.Motor.Sql.Fecha(Fecha) + ",12),'dd/mm/yyyy') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Vlr Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Tasa Cambio
                        + " LPAD('0',8,' ') || "

                        //Filler
                        + "LPAD('0',16,' ') || "

                        //Vlr Base IVA
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Retencion
                        + "LPAD('0',17,' ') || "

                        //Vlr Base Comp Costo
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "RPAD(' ',10,' ') || "

                        //Costo Gasto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Base Costo GAsto Otra Moneda
                        + "LPAD('0',17,' ') || "

                        //Filler
                        + "LPAD('0',17,' ') || "

                        //Base Costo Gasto
                        + "LPAD( "
                        + "CASE WHEN SUM(CASE WHEN L.CTACREDITO IS NOT NULL THEN L.VALOR ELSE 0 END) > 0 THEN TO_CHAR(SUM(CASE WHEN L.CTACREDITO IS NOT NULL THEN L.VALOR ELSE 0 END)) || '00' "
                        + "ELSE '0' END,17,' ') || "

                        //Descripcion
                        + "RPAD(NVL('" + DescripcionContable + "',' '),64,' ') || "

                        + "RPAD('FGNS',4,' ') || "

                        //Filler
                        + "RPAD(' ',4,' ') || "
                        + "RPAD(' ',16,' ') || "
                        + "RPAD(' ',4,' ') || "
                        + "LPAD('0',17,' ') DATOS "
                        + "FROM "
                        + " VINCULACIONDET_TPP VD " // CODESQUEMA, CODAREA, CODCENTROCOSTO
                        + ", LIQUIDACIONBASE_TCL LB " // CODEMPLEADO, CODBANCO, CODMONEDA
                        + ", LIQUIDACION_TCL L "//CODTERCERO, CODCONCEPTO, NUMLIQUIDACION
                        + "";
                        // Group filter for the credit part. It reuses the parameter created in the
                        // debit part.
                        if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                            cmd.CommandText += "INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA"
                                             + " AND GP.CODGRUPOPROCEDENCIA = " + this.Motor.NombreParam("CodGrupoProcedencia") + " ";
                        // Mirror of the debit part: 'A' concepts with a credit account, grouped by
                        // that account. A concept that has both accounts gives one line in each
                        // part.
                        cmd.CommandText += " LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO, CONCEPTO_TCL C "
                        + "WHERE LB.NUMVINCULACION = VD.NUMVINCULACION "
                        + "AND  LB.VINCULACIONDET = VD.VINCULACIONDET "
                        + "AND  LB.NUMVINCULACION = L.NUMVINCULACION "
                        + "AND  LB.CODNOMINA = L.CODNOMINA "
                        + "AND  C.CODCONCEPTO = L.CODCONCEPTO "
                        + "AND  LB.CODNOMINA = " + this.Motor.NombreParam("Liquidacion") + " "
                        + "AND  VD.CODAREA = " + this.Motor.NombreParam("CodArea") + " "
                        + "AND  VD.CODCENTROCOSTO LIKE" + this.Motor.NombreParam("CodCentroCosto") + this.Motor.Sql.Concat() + "'%' "
                        + "AND  L.TIPOCONCEPTO IN('A') "
                        + "AND L.CTACREDITO IS NOT NULL "


                        + "GROUP BY VD.CODAREA, L.CTACREDITO, ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC',VD.CODCENTROCOSTO), ALIASNUMERO_FRH('VELTENEXCENTROXFF',VD.CODCENTROCOSTO), CASE WHEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) IS NOT NULL THEN ALIASNUMERO_FRH('VELTENEXNITXCONCEPT',L.CODCONCEPTO) "
                        + "WHEN T.NIT IS NOT NULL THEN TO_CHAR(T.NIT) "
                        + " ELSE ALIASNUMERO_FRH('VELTENEXNITXFF',VD.CODCENTROCOSTO) "
                        + "END";
                    }


                    // Values are assigned by name after the text is complete, so every placeholder
                    // created earlier gets its value. The group value is set only under the same
                    // condition that added its join.
                    this.Motor.ValorParam(cmd, "CodArea", CodArea);
                    this.Motor.ValorParam(cmd, "CodCentroCosto", CodCentroCosto);
                    this.Motor.ValorParam(cmd, "Liquidacion", Liquidacion);
                    if (CodGrupoProcedencia != null && CodGrupoProcedencia > 0)
                        this.Motor.ValorParam(cmd, "CodGrupoProcedencia", CodGrupoProcedencia.Value);
                    // In seconds. The net-pay part runs several EXISTS subqueries per row, and the
                    // grouping calls ALIASNUMERO_FRH many times.
                    cmd.CommandTimeout = 1000;
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {

                            // The file is started only when the first row arrives. With an empty
                            // result, nothing is started and nothing is stored.
                            if (iContador == 0)
                                prcHerramientas.inicializarGeneracionArchivo(NombreReporte, NombreReporte + "XML", bArchivoBase);

                            iContador = iContador + 1;

                            // Updates the status on the first row and on every 500th row after it
                            // (500, 1000 and so on). A run of 1200 rows reports 1, 500 and 1000.
                            if (iContador == 1 || iContador % 500 == 0) //Nro de Registros
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle " + iContador.ToString());
                            
                            
                            // The same builder is reused for each row. Clear keeps a line from
                            // carrying text over from the previous one.
                            CadenaArchivo.Clear();
                            // Column 0 is DATOS. Its expression ends in a constant LPAD, so the
                            // concatenation is never null and GetString does not meet DBNull.
                            CadenaArchivo.Append(dr.GetString(0)); //El unico campo que me devuelve es el de la informacion


                            // ReemplazarCaracteresEspeciales can return a different builder, so
                            // the variable is reassigned to its result.
                            if (bCterEspeciales) CadenaArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(CadenaArchivo);

                            // Receives the reader positioned on the current row, before the line
                            // is written.
                            prcHerramientas.GenerarNodoGuia(dr);

                            // The returned line number is fed back on the next call, which keeps
                            // the numbering continuous across rows.
                            lNumeroPartida = prcHerramientas.EscribirLinea(CadenaArchivo, true, false, lNumeroPartida);
                        }
                    }

                    // Finishing must come before storing: the file is closed first and then saved
                    // under the request code as type "TXT".
                    if (iContador > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }


                    // Reached with or without rows. A request that produced no lines still ends as
                    // "Archivo Terminado".
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                }
            }
            catch(Exception ex)
            {
                // Logs first, then records the full exception text, stack included, as the
                // request's error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // On the normal path the using block has already closed the connection. This check
                // covers the connection left in the field when the exception was thrown after
                // Open.
                if(cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameters and flags, creates bdPeticion and
        /// sets the status to "Iniciando...". Deserialization runs after the status change, so
        /// malformed XML throws from here after the request has already been marked as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {

            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // The status object is created on this object's engine. Every later status change in
            // Ejecutar goes through it.
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");


            // Deserializes the parameter XML into a PeticionReporte and keeps it in
            // oPeticionReporte.
            this.oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }

        /// <summary>
        /// Returns the value of the Param at a zero-based index, inside Params of the first
        /// PeticionReporte element. A type "F" gives a DateTime; any other type gives the raw text.
        /// An index past the last Param gives a null node and a NullReferenceException, and so does
        /// a missing PeticionReporte or Params element.
        /// </summary>
        object ResultadoParametro(Int32 iIndex)
        {
            decimal cod = 0;
            object Valor;
            String TipoDato;
            XmlDocument oXmlDocument = new XmlDocument();
            // The XML is parsed anew on every call, from the text stored by Inicializar.
            oXmlDocument.LoadXml(this.sParamXML);
            XmlNode oNodePeticionReporte = oXmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oNode = oNodePeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod is not part of the result, but a non-numeric Cod still makes decimal.Parse
            // throw.
            cod = decimal.Parse(oNode.SelectSingleNode("Cod").InnerText);
            TipoDato = oNode.SelectSingleNode("TipoDato").InnerText.ToString();

            // The text must match the "yyyy/MM/dd" pattern exactly, for example four-digit year,
            // two-digit month and two-digit day. With a null provider the current culture applies,
            // so the '/' in the pattern stands for that culture's date separator.
            if (TipoDato == "F") Valor = DateTime.ParseExact(oNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else Valor = oNode.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;

        }

    }
}

/*
 * Builds a fixed-width bank payment flat file for one report request and stores it against that
 * request. Inicializar must run first, because it stores the parameter XML and the request code
 * that ResultadoParametro and every status update read. Ejecutar then picks one of three SQL
 * queries by the request's type parameter. It runs that query once to count the rows and sum
 * VALOR, and writes one header record per matching company account using those totals. It then
 * runs the same query again to write one detail record per row. Progress, completion and errors
 * are reported through bdPeticion, and prcHerramientas writes and stores the file.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Text;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos so the request machinery can drive it as Inicializar followed by
    /// Ejecutar. Both calls share the request state held in the fields below.
    /// </summary>
    public class BancolombiaACH : BaseBD, IArchivosPLanos
    {
        #region Atributos
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Request code set in Inicializar; every CambiarEstado call and the final
        /// InsertarArchivoPlano use it to tie status and file to the request.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each record goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// Passed to inicializarGeneracionArchivo and InsertarArchivoPlano; set from Inicializar.
        /// </summary>
        private bool bArchivoBase = false;
        /// <summary>
        /// Raw request XML read by ResultadoParametro; it stays empty until Inicializar stores it.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Connection opened in Ejecutar and reused by ActualizarSecuencia, so that method only
        /// works while Ejecutar holds it open.
        /// </summary>
        public IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;
        private UtilHG Funcion;
        private UtilRptBD Util;
        #endregion

        #region Contructor
        /// <summary>
        /// The helpers all share the Motor from BaseBD, so every query and status update goes
        /// through the same database engine.
        /// </summary>
        public BancolombiaACH(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            // base.GetType() still returns the runtime type, so these are the concrete class's
            // name and namespace.
            sNombreClase = base.GetType().Name;
            sEspacioNombres = base.GetType().Namespace;
            // Keeps the last two characters of the namespace; for EvbeLio.Rpt.CL that is "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }
        #endregion Contructor

        #region Ejecutar
        /// <summary>
        /// Takes one object argument so it fits a delegate with that shape; the argument is ignored
        /// and the work runs as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {

            Ejecutar();

        }

        /// <summary>
        /// Runs the whole generation for the request. Any exception ends with the request set to
        /// Error, with the full exception text, and the connection closed.
        /// </summary>
        public void Ejecutar()
        {
            string sModelo = "BancolombiaACH"; //Es el nombre de la lista del formato link del archivo plano
            string sArchivo = "BancolombiaACH";
            string sSeparator = ";";
            StringBuilder Cadena;
            IDbCommand cmd;
            IDbCommand cmdEmpresa;
            IDataReader rd;
            IDataReader rdEmpresa;

            string sNovedad = "";
            string sDescripcion = "";

            try
            {
                // Parameter 4 selects the payment kind. Only 225, 220 and 238 set a query below,
                // and the same number is written into the header as a three-digit field.
                int Tipo = int.Parse(ResultadoParametro(4).ToString());
                // Stored in the field rather than a local so ActualizarSecuencia can run its
                // update on this same open connection.
                cnBD = Motor.CrearConnection();
                using (cnBD)
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call, since the header and detail records
                    // are written through the generation it starts.
                    prcHerramientas.inicializarGeneracionArchivo(sModelo, sArchivo, bArchivoBase);
                    using (cmd = Motor.CrearCommand(cnBD))
                    {
                        // Payroll: sums liquidation values of deduction-type concepts in the
                        // voluntary-contribution collection. Each row is one third party and
                        // account, filtered by area, source group, cost center prefix and
                        // liquidation code.
                        if (Tipo == 225) // NOMINA
                        {
                            sDescripcion = "PAGO DE NOMINA";
                            sNovedad = "S";
                            cmd.CommandText = @" 
                                SELECT  
                                    T.NIT,
                                    T.TERCERO,
                                    B.CODBANCOLOMBIA, 
                                    T.NUMCUENTA,
                                    'S' INDICADOR,
                                    ALIASNUMERO_FRTH('BANCOLTIPOCUEN', T.CUENTATIPO) CUENTATIPO,
                                    SUM(L.VALOR) VALOR,
                                    'FER_DORLENEX' RELLENO
                                FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = VD.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN ('OPGETAPORTESVOLUNT') AND CC.CODCONCEPTO = L.CODCONCEPTO
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = T.CODBANCO
                                WHERE 1 = 1
                                    AND L.TIPOCONCEPTO IN ('D', 'F')
                                    AND A.CODAREA in (" + Motor.CrearParam(cmd, "CodArea") + @") 
                                    AND EXISTS
                                      (SELECT 'X'
                                      FROM ESQUEMAGRUPODET_TCL E,
                                        GRUPOPROCEDENCIADET_TCL P
                                      WHERE E.CODESQUEMA       =VD.CODESQUEMA
                                      AND P.CODPROCEDENCIA     =L.CODPROCEDENCIA
                                      AND P.CODGRUPOPROCEDENCIA= " + Motor.CrearParam(cmd, "Procedencias") + @"
                                      )
                                    AND CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END LIKE CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + @" ,'%')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + @" 
                                GROUP BY T.NIT, T.TERCERO, B.CODBANCOLOMBIA, T.NUMCUENTA, t.CUENTATIPO ";
                        }
                        // Same shape as the payroll query, but it takes concepts from three other
                        // concept collections. The result is again one summed row per third party
                        // and account.
                        if (Tipo == 220) //LIQ PROVEEDORES
                        {
                            sDescripcion = "PAGO A PROVEEDORES";
                            sNovedad = "S";
                            cmd.CommandText = @" 
                                SELECT  
                                    T.NIT,
                                    T.TERCERO,
                                    B.CODBANCOLOMBIA,
                                    T.NUMCUENTA,
                                    'S' INDICADOR,
                                    ALIASNUMERO_FRTH('BANCOLTIPOCUEN', T.CUENTATIPO) CUENTATIPO,
                                    SUM(L.VALOR) VALOR,
                                    'FER_DORLENEX' RELLENO
                                FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = VD.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN ('OPGETCONCEPTOSCOOPER', 'OPGETPLANESCOMPLEMEN', 'OPGETCONCEPTOSINDICA') AND CC.CODCONCEPTO = L.CODCONCEPTO
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = T.CODBANCO
                                WHERE 1 = 1
                                    AND L.TIPOCONCEPTO IN ('D', 'F')
                                    AND A.CODAREA in (" + Motor.CrearParam(cmd, "CodArea") + @") 
                                    AND EXISTS
                                      (SELECT 'X'
                                      FROM ESQUEMAGRUPODET_TCL E,
                                        GRUPOPROCEDENCIADET_TCL P
                                      WHERE E.CODESQUEMA       =VD.CODESQUEMA
                                      AND P.CODPROCEDENCIA     =L.CODPROCEDENCIA
                                      AND P.CODGRUPOPROCEDENCIA= " + Motor.CrearParam(cmd, "Procedencias") + @"
                                      )
                                    AND CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END LIKE CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + @" ,'%')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + @" 
                                GROUP BY T.NIT, T.TERCERO, B.CODBANCOLOMBIA, T.NUMCUENTA, t.CUENTATIPO ";
                        }
                        // Third-party payments come from garnishment records: the payee is the
                        // claimant on the garnishment, not a third party. A periodic novelty must
                        // exist with ORIGEN 2 pointing at that garnishment number, and only
                        // garnishments with codtercero '999' are taken.
                        if (Tipo == 238) //LIQ TERCEROS
                        {
                            sDescripcion = "PAGOS TERCEROS";
                            sNovedad = "A";
                            cmd.CommandText = @" 
                                SELECT  
                                    EMB.NUMDOCDEMANDANTE NIT,
                                    CONCAT(EMB.NOMBRESDEMANDANTE,CONCAT(' ',EMB.APELLIDOSDEMANDANTE)) TERCERO,
                                    B.CODBANCOLOMBIA,
                                    EMB.NUMEROCUENTA NUMCUENTA,
                                    'S' INDICADOR,
                                    ALIASNUMERO_FRTH('BANCOLTIPOCUEN', EMB.TIPOCUENTA) CUENTATIPO,
                                    SUM(L.VALOR) VALOR,
                                    'FER_DORLENEX' RELLENO
                                FROM empleado_tpp e,
                                    liquidacion_tcl l
                                    INNER JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = L.NUMVINCULACION
                                    INNER JOIN TERCEROS_TCL TEMB ON TEMB.CODTERCERO = EMB.CODTERCEROJUZGADO
                                    INNER JOIN EMBARGOTIPO_TCL EMBT ON EMBT.CODEMBARGOTIPO = EMB.CODEMBARGOTIPO
                                    LEFT JOIN BANCO_TH B ON EMB.CODBANCO = B.CODBANCO 
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN ('OPGETCONCETOSEMBARGO') AND CC.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = L.NUMVINCULACION AND NP.CODCONCEPTO = L.CODCONCEPTO
                                        AND NP.ORIGEN = 2
                                        AND NP.DETORIGEN = EMB.NUMEMBARGO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=L.NUMVINCULACION AND VD.VINCULACIONDET=L.VINCULACIONDET
                                    INNER JOIN AREA_TPP A ON A.CODAREA=VD.CODAREA
                                WHERE 1 = 1
                                    AND E.CODEMPLEADO = L.CODEMPLEADO
                                    AND NP.DETORIGEN = EMB.NUMEMBARGO
                                    AND A.CODAREA in (" + Motor.CrearParam(cmd, "CodArea") + @") 
                                    AND EXISTS
                                    (SELECT 'X'
                                      FROM ESQUEMAGRUPODET_TCL E,
                                        GRUPOPROCEDENCIADET_TCL P
                                      WHERE E.CODESQUEMA       =VD.CODESQUEMA
                                      AND P.CODPROCEDENCIA     =L.CODPROCEDENCIA
                                      AND P.CODGRUPOPROCEDENCIA= " + Motor.CrearParam(cmd, "Procedencias") + @"
                                      )
                                    AND CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END LIKE CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + @" ,'%')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + @" 
                                    AND emb.codtercero = '999'
                                GROUP BY EMB.NUMDOCDEMANDANTE,
                                      EMB.NOMBRESDEMANDANTE,
                                      EMB.APELLIDOSDEMANDANTE,
                                      B.CODBANCOLOMBIA,
                                      EMB.NUMEROCUENTA,
                                      EMB.TIPOCUENTA";
                        }

                        // The parameter names were created inside the SQL text above, so their
                        // values are set only after a branch has built the query. For CentroCosto
                        // the value acts as a prefix, so '10' matches every cost center starting
                        // with 10. The acting center is used in place of the regular one when it
                        // is set.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CodArea", ResultadoParametro(3));

                        Cadena = new StringBuilder();
                        long TotalRegistros = 0;
                        long ValorTotalRegistros = 0;


                        //SE EXCUTO MAXIMO 5 PAGOS CADA 5 MINUTOS, PORE ESO SE LE RESTÓ 1 A LA SECUENCIA DE LA CONSULTA PARA QUE EL PRIMER PAGO SEA LA SECUENCIA DE LA CONSULTA
                        decimal num = decimal.Parse(Motor.ValorSecuencia("Abecedario").ToString()) - Decimal.One;


                        // When num comes out as 0 or 1, the sequence row is rewritten with today's
                        // date followed by 64, and num is reread without the subtraction.
                        if (num == Decimal.One || num == Decimal.Zero)
                        {
                            ActualizarSecuencia(DateTime.Now, 64);
                            num = decimal.Parse(Motor.ValorSecuencia("Abecedario").ToString());
                        }
                        // The header's one-character file modifier is written as this fixed value.
                        string valorletra = "A";

                        // First pass over the query: the header needs the record count and the
                        // total value before any detail line is written, so the rows are read once
                        // only for these totals.
                        using (rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                TotalRegistros++;
                                // VALOR must be a whole-number text here, because Convert.ToInt64
                                // on a string with a decimal part throws and the request ends in
                                // Error.
                                ValorTotalRegistros += Convert.ToInt64(rd["VALOR"].ToString());
                            }
                        }


                        //obtener codigo empleador
                        using (cmdEmpresa = Motor.CrearCommand(cnBD))
                        {
                            // Parameter 9 is the company bank account; it must parse as a decimal
                            // or the request fails here.
                            decimal decCuenta = decimal.Parse(ResultadoParametro(9).ToString());

                            // Finds the company account row for company 1 and that account. If the
                            // area in parameter 3 maps through the alias table to a legal entity,
                            // that entity's NIT plus check digit and its name replace the
                            // company's own.
                            cmdEmpresa.CommandText = @"
                                    SELECT 
                                    BE.CUENTA CUENTACLIENTE,
                                    ALIASNUMERO_FRTH('BANCOLTIPOCUEN', BE.TIPOCUENTA) TIPOCUENTA,
                                    CASE WHEN PJ.NITPERSONAJURIDICA IS NOT NULL THEN CONCAT(PJ.NITPERSONAJURIDICA,PJ.DIGITOVERIFICACION) ELSE CONCAT(E.NITEMPRESA,E.DIGITOVERIFICACION) END NIT, 
                                    CASE WHEN PJ.PERSONAJURIDICA IS NOT NULL THEN PJ.PERSONAJURIDICA ELSE E.EMPRESA END EMPRESA 
                                    FROM EMPRESA_TPP E 
                                    INNER JOIN BANCOSEMPRESA_TCL BE ON BE.CODEMPRESA = E.CODEMPRESA 
                                    LEFT JOIN ALIASNUMERODET_TH FF ON FF.CODENTRADA = " + Motor.CrearParam(cmdEmpresa, "CodArea", ResultadoParametro(3)) + @"  AND FF.CODALIASNUMERO = 'COMPROPAGONITXFUENTE' 
                                    LEFT JOIN PERSONAJURIDICA_TPP PJ ON PJ.CODPERSONAJURIDICA = FF.CODSALIDA 
                                    WHERE  1=1 
                                    AND BE.CUENTA=" + Motor.CrearParam(cmdEmpresa, "Cuenta", decCuenta) + @" 
                                    AND E.CODEMPRESA = 1
                                    GROUP BY 
                                    BE.CUENTA ,
                                    ALIASNUMERO_FRTH('BANCOLTIPOCUEN', BE.TIPOCUENTA) ,
                                    CASE WHEN PJ.NITPERSONAJURIDICA IS NOT NULL THEN CONCAT(PJ.NITPERSONAJURIDICA,PJ.DIGITOVERIFICACION) ELSE CONCAT(E.NITEMPRESA,E.DIGITOVERIFICACION) END , 
                                    CASE WHEN PJ.PERSONAJURIDICA IS NOT NULL THEN PJ.PERSONAJURIDICA ELSE E.EMPRESA END  ";

                            using (rdEmpresa = cmdEmpresa.ExecuteReader())
                            {
                                // One header record is written for each row returned. Several rows
                                // would give several headers, and no row gives a file with detail
                                // lines only.
                                while (rdEmpresa.Read())
                                {
                                    Cadena.Clear();
                                    // Header layout: type 1, NIT 10, name 16, payment type 3,
                                    // description 10, first date 6, modifier 1, second date 6,
                                    // record count 6, twelve zeros, total value 12, account 11,
                                    // account type 1. The width arguments add up to 95.
                                    Cadena.Append("1");
                                    Cadena.Append(Funcion.LPad(rdEmpresa["NIT"].ToString(), 10, '0'));
                                    Cadena.Append(Funcion.RPad(rdEmpresa["EMPRESA"].ToString(), 16, ' '));
                                    Cadena.Append(Funcion.LPad(Tipo.ToString(), 3, '0'));
                                    Cadena.Append(Funcion.RPad(sDescripcion.Substring(0), 10, ' '));

                                    // Parameters 5 and 6 are the two header dates. Each is turned
                                    // to text and parsed again, then written as yyMMdd: two-digit
                                    // year, month, day.
                                    DateTime Fecha1 = DateTime.Parse(ResultadoParametro(5).ToString());
                                    DateTime Fecha2 = DateTime.Parse(ResultadoParametro(6).ToString());
                                    Cadena.Append(Funcion.LPad(Fecha1.ToString("yyMMdd"), 6, '0'));


                                    Cadena.Append(Funcion.LPad(valorletra, 1, '0'));


                                    Cadena.Append(Funcion.LPad(Fecha2.ToString("yyMMdd"), 6, '0'));
                                    // Totals from the first pass: for example, 3 rows summing 1500
                                    // give 000003 and 000000001500.
                                    Cadena.Append(Funcion.LPad(TotalRegistros.ToString(), 6, '0'));
                                    Cadena.Append(Funcion.LPad("0", 12, '0'));
                                    Cadena.Append(Funcion.LPad(ValorTotalRegistros.ToString(), 12, '0'));
                                    Cadena.Append(Funcion.LPad(rdEmpresa["CUENTACLIENTE"].ToString(), 11, '0'));
                                    Cadena.Append(Funcion.LPad(rdEmpresa["TIPOCUENTA"].ToString(), 1, '0'));

                                    if (bCterEspeciales) Cadena = prcHerramientas.ReemplazarCaracteresEspeciales(Cadena);
                                    prcHerramientas.GenerarNodoGuia(rdEmpresa);
                                    prcHerramientas.EscribirLinea(Cadena, true, false, 0);
                                }
                            }
                        }

                        // Second pass over the same command and parameters, this time writing one
                        // detail record per row, in the order the query returns them.
                        using (rd = cmd.ExecuteReader())
                        {
                            // The request status is updated on rows 500, 1000, 1500 and so on, so
                            // progress stays visible without a database write per row.
                            int puntoControl = 500;
                            decimal contadorFilasXPago = 0;
                            string telf = "";
                            string direccion = "";

                            while (rd.Read())
                            {
                                Cadena.Clear();
                                contadorFilasXPago += Decimal.One;
                                if (contadorFilasXPago == puntoControl)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                        "En Proceso Detalle - Fila: " + contadorFilasXPago.ToString());
                                    puntoControl += 500;
                                }

                                // Detail layout: type 6, NIT 15, name 18, bank code 9, account 17,
                                // indicator 1, account type 2, value 10, phone 9, address 12, one
                                // trailing space. The width arguments add up to 95, the same as
                                // the header.
                                Cadena.Append("6");
                                Cadena.Append(Funcion.LPad(rd["NIT"].ToString(), 15, '0'));
                                Cadena.Append(Funcion.RPad(rd["TERCERO"].ToString(), 18, ' '));
                                Cadena.Append(Funcion.LPad(rd["CODBANCOLOMBIA"].ToString(), 9, '0'));
                                Cadena.Append(Funcion.LPad(rd["NUMCUENTA"].ToString(), 17, '0'));
                                Cadena.Append(Funcion.RPad(rd["INDICADOR"].ToString(), 1, ' '));
                                Cadena.Append(Funcion.LPad(rd["CUENTATIPO"].ToString(), 2, '0'));
                                Cadena.Append(Funcion.LPad(rd["VALOR"].ToString(), 10, '0'));
                                // Padding first keeps Substring from throwing on short values. A
                                // phone "12345" becomes "12345" plus five spaces, and its first 9
                                // characters are kept. A longer value is cut to 9, and the address
                                // in the same way to 12.
                                telf = ResultadoParametro(7).ToString().PadRight(10);
                                direccion = ResultadoParametro(8).ToString().PadRight(13);
                                Cadena.Append(Funcion.RPad(telf.Substring(0, 9), 9, ' '));
                                Cadena.Append(Funcion.RPad(direccion.Substring(0, 12), 12, ' '));
                                Cadena.Append(" ");

                                // Special characters are replaced on the finished record, after
                                // padding, so any replacement is applied to the fixed-width text.
                                if (bCterEspeciales) Cadena = prcHerramientas.ReemplazarCaracteresEspeciales(Cadena);
                                prcHerramientas.GenerarNodoGuia(rd);
                                prcHerramientas.EscribirLinea(Cadena, true, false, 0);
                            }
                        }
                    }


                    // Writing and storing the file happen inside the using block, so they run only
                    // after both passes succeeded and while the connection is still open.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the generated file as TXT against the request; only after this is the
                    // request marked Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // EventoCatch runs first, then the request is marked Error with the full exception
                // text, so a failure at any step, even before the connection opens, is recorded on
                // the request.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The null check covers a failure before CrearConnection, such as a bad type
                // parameter; otherwise the using block has already disposed the connection.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }
        #endregion

        #region funciones

        /// <summary>
        /// Reads a sequence text of yyyyMMdd followed by two digits. On another day than today it
        /// returns now and 65. On today it returns the two digits plus one, wrapping 89 to 65
        /// instead of giving 90. A text that is too short or not numeric falls to the catch and
        /// gives now and 65.
        /// </summary>
        public void CrearFecha(string Secuencia, out DateTime Fecha, out decimal Letra)
        {
            try
            {
                Fecha = new DateTime(int.Parse(Secuencia.Substring(0, 4)), int.Parse(Secuencia.Substring(4, 2)), int.Parse(Secuencia.Substring(6, 2)));


                // Compares the calendar day only, because both sides are formatted as long date
                // strings, so the time of day never matters.
                if (Fecha.ToLongDateString() != DateTime.Now.ToLongDateString())
                {
                    Fecha = DateTime.Now;
                    Letra = 65;
                }
                else
                {
                    if (int.Parse(Secuencia.Substring(8, 2)) + 1 == 90)
                    {
                        Letra = 65;
                    }
                    else
                    {
                        Letra = int.Parse(Secuencia.Substring(8, 2)) + 1;
                    }
                }
            }
            catch (Exception)
            {
                Fecha = DateTime.Now;
                Letra = 65;
            }
        }

        /// <summary>
        /// The value is the date's digits followed by Valor's digits, so yyyyMMdd with 64 gives ten
        /// digits. This runs on cnBD, so it only works while the connection opened in Ejecutar is
        /// still open. On failure ErrorControlado writes the message into the file being generated,
        /// and the exception is then rethrown to the caller.
        /// </summary>
        public void ActualizarSecuencia(DateTime Fecha, decimal Valor)
        {
            try
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    decimal Secuencia = decimal.Parse(Fecha.ToString("yyyyMMdd") + Valor.ToString());
                    // There is no WHERE clause, so every row of SECUENCIA_TH gets this value.
                    cmd.CommandText = "UPDATE SECUENCIA_TH SET SECUENCIA=" + Motor.CrearParam(cmd, "Valor", Secuencia) + " ";
                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {
                ErrorControlado("Error: " + e);
                throw;
            }
        }

        /// <summary>
        /// Writes the message as an ordinary line of the file being generated, so it only works
        /// after inicializarGeneracionArchivo has started a file.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder Cadena = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Cadena, true, false, 0);
        }


        #endregion

        #region Procedimientos Generacion
        /// <summary>
        /// Must run before Ejecutar: it stores the request XML, request code and the two flags the
        /// generation reads. It also creates a fresh PeticionBD and sets the request to Proceso
        /// with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses sParamXML again on every call and returns the zero-based iIndex-th Param under
        /// Params of the first PeticionReporte element. Ejecutar uses 0 liquidation, 1 cost center,
        /// 2 source group, 3 area, 4 type, 5 and 6 dates, 7 phone, 8 address and 9 account.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal icod;
            Object oValor;
            String sTipoDato;

            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(sParamXML);

            XmlNode Nodo = Doc.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param gives null here, so the next line throws a
            // NullReferenceException.
            XmlNode Param = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            //Instanciando parametros.
            icod = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato "F" returns Valor as a DateTime read with the pattern yyyy/MM/dd; any other
            // type returns Valor as a string.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Param.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
        #endregion

    }

}

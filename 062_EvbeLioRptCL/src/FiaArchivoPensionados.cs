/*
 * Builds a fixed-width text file of pension contributions for one period and form sequence, taking
 * its parameters from the request XML given to Inicializar. Ejecutar opens one connection and
 * starts file generation through HerramientasReportes. It then writes one header line from the
 * form and company tables, one detail line per pensioner and one per UPC beneficiary, the detail
 * lines in Sec order. The file is then closed, stored as a TXT flat file, and the request status
 * set to finished, or to error with the exception text. Inicializar must run first, because
 * Ejecutar reads the values it stores.
 */
using System;
using System.Data;
using System.Text;

using System.Xml;

using EVROLIN.HG.Comun;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos, so a caller is expected to call Inicializar and then one of the
    /// Ejecutar overloads. Database access comes through the Motor passed to the BaseBD
    /// constructor.
    /// </summary>
    public class FiaArchivoPensionados : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos


    {

        /// <summary>
        /// Owns the output file across Ejecutar: it is opened before the first line, receives every
        /// line through EscribirLinea, and is closed and registered at the end.
        /// </summary>
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        #region "Base de Datos"
        /// <summary>
        /// Held as a field so the finally block in Ejecutar can still reach the connection opened
        /// inside the using block.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records progress and the final state of the request identified by CodPeticion; the
        /// instance built in the constructor is replaced by the one Inicializar creates.
        /// </summary>
        private PeticionBD bdPeticion;
        #endregion

        #region "Util"
        /// <summary>
        /// Supplies the padding, null-default and substring helpers that give every field of a line
        /// its fixed width.
        /// </summary>
        private UtilHG Funcion;
        private EVROLIN.HG.BD.UtilRptBD Util;
        #endregion

        /// <summary>
        /// Set by Inicializar; when true, each finished line goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Set by Inicializar and passed both to inicializarGeneracionArchivo and to
        /// InsertarArchivoPlano, so the file is opened and registered with the same flag.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Request key used in every CambiarEstado call; it stays 0 unless Inicializar has run.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Raw request XML, parsed again on each ResultadoParametro call; while it is still empty,
        /// LoadXml throws.
        /// </summary>
        private string sParamXML = "";

        
        
        /// <summary>
        /// Builds the helpers on the engine kept by the base class. No query runs here, and nothing
        /// touches the request yet.
        /// </summary>
        public FiaArchivoPensionados(Motor MotorBD) : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }


        /// <summary>
        /// Matches the single-object signature of a thread or callback delegate; the argument is
        /// ignored and the work runs on the calling thread.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }



        /// <summary>
        /// Runs the whole export. Parameter reading and period dates come before the try block, so
        /// a bad first parameter throws out of this method instead of being recorded as an Error
        /// status.
        /// </summary>
        public void Ejecutar()
        {
            // One builder is reused for every line: it is replaced after the header and then
            // cleared before each detail line.
            StringBuilder sbLinea = new StringBuilder();

            string sCarpetaBase = "FiaArchivoPensionados";
            string sPrefijo = "FiaArchivoPensionados";

            // Row counter that drives the progress messages; it restarts at zero for the
            // beneficiary pass.
            decimal iFila = 0;



            // ---------------------
            // RECUPERAR PARAMETROS
            // ---------------------

            string sValor01 = ResultadoParametro(0).ToString();

            // The first parameter must begin with a four-digit year followed by a two-digit month;
            // a shorter value makes Substring throw, and a month outside 1 to 12 makes the
            // DateTime constructor throw.
            int iAno = int.Parse(sValor01.Substring(0, 4));
            // The month taken here feeds DateTime.DaysInMonth, which follows leap years: month 02
            // of a leap year ends on day 29.
            int iMes = int.Parse(sValor01.Substring(4, 2));



            // The first and last day of the month bound the ResideEnElExterior_frcl call in the
            // detail query, which decides whether each pensioner is treated as living abroad.
            DateTime dPeriodoInicial = new DateTime(iAno, iMes, 1);
            // Formatted with Motor.Sql.Fecha and pasted into the SQL text, not bound as
            // parameters.
            DateTime dPeriodoFinal = new DateTime(iAno, iMes, DateTime.DaysInMonth(iAno, iMes));


            // Reads configuration entry 1121 with "1" as the default. The result is appended to
            // the header unchanged, so its length goes straight into the line width.
            string sPrestacionServicios = this.Motor.LeerConfiguracion(Convert.ToInt16(1121), "1").ToString();


            // Declared outside the try block so that all three queries can bind the same value.
            decimal iSecFormulario = 0;

            try
            {
                // The form sequence is the text Funcion.Substr returns from position 7 of the
                // second parameter, and it must parse as a decimal. Because this runs inside the
                // try block, a bad value ends as an Error status.
                iSecFormulario = decimal.Parse(Funcion.Substr(ResultadoParametro(1).ToString(), 7));




                // -----------
                // REGISTRO 1
                // -----------

                using (cnBD = Motor.CrearConnection())
                {
                    // All three queries share this one open connection; each command is disposed
                    // before the next one is created.
                    cnBD.Open();

                    // Must run before any EscribirLinea call. It gets the same folder and prefix
                    // string and the ArchivoBase flag that InsertarArchivoPlano receives later.
                    prcHerramientas.inicializarGeneracionArchivo(sCarpetaBase, sPrefijo, bArchivoBase);

                    // ---------------------
                    // RECUPERAR INFORMACIÓN
                    // ---------------------
                    using (IDbCommand dbCmd = Motor.CrearCommand(cnBD))
                    {
                        // Header query: it joins the form row for the period and sequence with the
                        // company table without a join condition, and it counts pensioners with
                        // detail rows in that form through a subquery. The reader below is indexed
                        // by position, so columns 0 to 11 must keep this order.
                        dbCmd.CommandText = "SELECT epr.empresa, "
                        + "       epr.nitempresa, "
                        + "       epr.digitoverificacion, "
                        + "       fia.formapresentacion, "
                        + "       fia.codsucursal, "
                        + " fia.nombresucursal, "
                        + " fia.periodootros, "
                        + " fia.periodosalud, "
                        + " fia.numradicacion, "

                        // Total Pensionados
                        + " (SELECT COUNT(*) FROM fiadet_tcl fd, pensionado_tpp p"
                        + "	WHERE p.codempleado = fd.codempleado"
                        + "	AND fd.periodo = fia.periodo"
                        + "	AND fd.secformulario = fia.secformulario"
                        + "	AND fd.periodo = " + Motor.CrearParam(dbCmd, "Periodo")
                        + "	AND fd.secformulario = " + Motor.CrearParam(dbCmd, "SecFormulario") + ") as totalpensionados,"

                        // Valor Total Nomina
                        + " fia.valortotalnomina,"

                        + Motor.Sql.Owner() + " aliasnumero_frth ('FIAPLANILLATIPO', fia.CodPlanillaTipo) "

                        + "FROM "
                        + "	Fia_tcl fia,"
                        + "	empresa_tpp epr "
                        + "WHERE fia.Periodo = " + Motor.NombreParam("Periodo") + " "
                        + "AND fia.SecFormulario = " + Motor.NombreParam("SecFormulario")


                    ;

                        // The subquery creates the Periodo and SecFormulario parameters with
                        // CrearParam, while the outer WHERE refers to them only by name through
                        // NombreParam, so the two values bound here serve both places.
                        Motor.ValorParam(dbCmd, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(dbCmd, "SecFormulario", iSecFormulario);

                        // Reads the header result.
                        using (IDataReader drPD = dbCmd.ExecuteReader())
                        {
                            // Only the first row becomes a header. If the form is not found, no
                            // header line is written, but the detail passes still run and the
                            // request can still end as finished.
                            if (drPD.Read())
                            {
                                // Status messages use the request code from Inicializar.
                                this.bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso Registro Tipo 1");


                                // LINEA 1
                                sbLinea = new StringBuilder();
                                // The header begins with a fixed literal prefix, followed by the
                                // company name padded to 150 characters.
                                sbLinea.Append("0100001");
                                sbLinea.Append(Funcion.RPad(drPD.GetString(0).Trim(), 150, ' '));             // pagador
                                // Literal document-type code placed before the company tax id.
                                sbLinea.Append("NI");
                                sbLinea.Append(Funcion.RPad(drPD.GetString(1).Trim(), 16, ' '));              // nit pagador
                                // Check digit and presentation form are appended without padding,
                                // so the widths stored in the database become the widths in the
                                // file.
                                sbLinea.Append(drPD.GetString(2));                                              // dígito Verificación
                                sbLinea.Append(drPD.GetString(3));                                              // forma de presentación
                                // Nvl turns a database null into a space before padding, so a
                                // missing branch code still takes exactly 10 characters.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 4, ' ').ToString(), 10, ' '));    // código sucursal
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 5, ' ').ToString(), 40, ' '));    // nombre sucursal
                                // A six-character period splits into its first four characters, a
                                // hyphen and the next two, so a six-digit value becomes a
                                // seven-character year-month field.
                                sbLinea.Append(Funcion.Substr(drPD.GetString(6), 1, 4) + "-" + Funcion.Substr(drPD.GetString(6), 5, 2));             // periodo pago Otros
                                sbLinea.Append(Funcion.Substr(drPD.GetString(7), 1, 4) + "-" + Funcion.Substr(drPD.GetString(7), 5, 2));             // periodo pago saluds
                                // A null filing number becomes ten zeros, and padding then brings
                                // it to 20 characters.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 8, "0000000000").ToString(), 20, ' '));                                  // nro radicacion
                                // Column 9 is the pensioner count from the subquery; 37 becomes
                                // "0000037".
                                sbLinea.Append(Funcion.LPad(drPD.GetValue(9).ToString(), 7, '0'));                          // total numero de registros
                                // The total payroll value is left-filled with zeros to 12
                                // characters from the decimal's default string form.
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(10).ToString(), 12, '0'));        // total valor nomina
                                // Configuration value read at the start of Ejecutar.
                                sbLinea.Append(sPrestacionServicios);                                // convenio - prestación Servicios
                                sbLinea.Append("00");                                                   // manejo descuentos
                                // Column 11 is the planilla-type alias; a null becomes one blank,
                                // keeping this final field one character wide.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 11, " ").ToString(), 1, ' '));            // tipo planilla

                                // ReemplazarCaracteresEspeciales returns a builder that replaces
                                // sbLinea, which is why the result is assigned back before the
                                // line is written.
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // Each line goes out as a pair of calls: GenerarNodoGuia with the
                                // current reader row, then EscribirLinea. The detail passes keep
                                // this same order.
                                prcHerramientas.GenerarNodoGuia(drPD);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                            }
                        }


                    }//Cierra using cmd

                    // ----------------
                    //  Registros Tipo 2
                    // ----------------
                    using (IDbCommand dbCmd = Motor.CrearCommand(cnBD))
                    {
                        // Pensioner detail query. Inner joins to city and department drop any
                        // detail row whose codciudadubicacion has no matching city. Reads are by
                        // position, so a new column must be added at the end or every index after
                        // it shifts. Column 45 is the ResideEnElExterior_frcl flag.
                        dbCmd.CommandText = " SELECT "
                        + "  fid.sec, "
                        + " emp.apellido1, "
                        + " emp.apellido2, "
                        + " emp.nombre1, "
                        + " emp.nombre2, "
                        + Motor.Sql.Owner() + " aliasnumero_frth ('FIATIPODOC', emp.codtipodocumento),"
                        + " emp.numdocumento, "
                        + " pen.codpensiontipo, "
                        + " pen.escompartida,"
                        + Motor.Sql.Owner() + " datoscausantefiat_frcl (emp.codempleado),"
                        + " pen.codpensionadotipo, "  // Tipo de pensionado
                        + " d.codpais,"                
                        + " fid.codciudadubicacion,"
                        
                        //fechas de novedades
                        + " fid.noving, "
                        + " fid.novret, "
                        + " fid.novtde, "
                        + " fid.novtae, "
                        + " fid.novtdp, "
                        + " fid.novtap, "
                        + " fid.novvsp, "
                        + " fid.novsln, "

                        + " fid.codafppertenece, "
                        + " fid.codafptraslada, "
                        + " fid.codepspertenece, "
                        + " fid.codepstraslada, "
                        + " fid.codccf, "

                        + " fid.diascotafp, "

                        + " fid.novsln, "

                        + " fid.diascotfsp, "
                        + " fid.diascoteps, "
                        + " fid.diascotccf, "

                        + " fid.ibcref, "
                        + " fid.afptarifa, "
                        + " fid.afpapobligatorio, "
                        + " fid.afpapvoluntarioempleado, "
                        + " fid.afptotalaporte, "
                        + " fid.afpvalornoretenido, "
                        + " fid.afpapfsp, "
                        + " fid.afpapfspsubsistencia,  "
                        + " fid.afpapsubsistenciapensionados, "

                        + " fid.epstarifa, "
                        + " fid.epsapobligatorio, "
                        + " fid.epsupcadicional,  "

                        + " fid.ccftarifa, "
                        + " fid.ccfaporte, "
                        + Motor.Sql.Owner() + " ResideEnElExterior_frcl (emp.codempleado," + Motor.Sql.Fecha(dPeriodoInicial) + "," + Motor.Sql.Fecha(dPeriodoFinal) + "),"

                        // FECHAS FIADETALLES
                        + " fid.fechaingreso, "
                        + " fid.fecharetiro, "
                        + " fid.FechaIniVSP, "
                        + " fid.ValorMesadaPen,"
                        + " fid.FechaRadExterior, "
                        + " fid.FechaIniSLN, "
                        + " fid.FechaFinSLN,"
                        + " fid.TOTALMESADAPEN "

                        + "FROM "
                        + " fiadet_tcl fid, "
                        + " empleado_tpp emp, "
                        + " pensionado_tpp pen, "
                        + " Ciudad_th ci,"
                        + " Departamento_th d "
                        + "WHERE "
                        + " fid.codempleado = pen.codempleado "
                        + "AND pen.codempleado = emp.codempleado "
                        + "AND ci.codciudad = fid.codciudadubicacion "
                        + " AND d.coddepartamento = ci.coddepartamento "
                        + " and fid.periodo = " + Motor.CrearParam(dbCmd, "Periodo")
                        + " AND fid.SecFormulario = " + Motor.CrearParam(dbCmd, "SecFormulario")
                        + " ORDER BY Sec ";

                        // Same Periodo and SecFormulario values as the header, so the detail lines
                        // belong to the same form.
                        Motor.ValorParam(dbCmd, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(dbCmd, "SecFormulario", iSecFormulario);

                        using (IDataReader drPD = dbCmd.ExecuteReader())
                        {
                            // Each row produces exactly one detail line, in Sec order.
                            while (drPD.Read())
                            {
                                iFila += 1;
                                // Progress is written on rows 1, 500, 1000 and so on, so large
                                // files do not update the status on every row.
                                if (iFila == 1 || (iFila % 500) == 0)
                                    this.bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 - Fila: " + iFila.ToString());


                                // LINEA 2 
                                sbLinea.Clear();
                                // Record type literal; the same value opens the beneficiary lines.
                                sbLinea.Append("02");                                                 // tipo
                                // Sec left-filled to seven digits: 42 becomes "0000042".
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(0).ToString(), 7, '0'));  // Sec
                                sbLinea.Append(Funcion.RPad(drPD.GetString(1).Trim(), 20, ' '));      // Apellido 1 (20),
                                // Optional name parts go through Nvl so that a null becomes blanks
                                // padded to width, while required parts use GetString directly and
                                // must not be null.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 2, ' ').ToString().Trim(), 30, ' '));    // Apellido 2 (30),
                                sbLinea.Append(Funcion.RPad(drPD.GetString(3).Trim(), 20, ' '));      // primer nombre (20),
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 4, ' ').ToString().Trim(), 30, ' '));    // segundo nombre (30),
                                // Column 5 is the document-type alias, right-aligned in two
                                // characters.
                                sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 5, " ").ToString(), 2, ' '));  // código tipo documento  (02),
                                sbLinea.Append(Funcion.RPad(drPD.GetString(6), 16, ' '));             // Número Documento
                                // Pension type as two digits: 3 becomes "03".
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(7).ToString(), 2, '0'));  // Tipo pensión

                                // Shared-pension flag and causer data are appended as stored, with
                                // no padding, so their widths come from the database.
                                sbLinea.Append((drPD.GetString(8)));                                  // pensión compartida
                                sbLinea.Append((drPD.GetString(9)));                                  // datos causante
                                // Pensioner type is written with as many characters as its value
                                // has digits.
                                sbLinea.Append(drPD.GetDecimal(10).ToString());                      // tipo pensionado

                                // Column 45 equal to "S" marks a pensioner living abroad during
                                // the period: an X is written and the municipality is left blank.
                                if (drPD.GetString(45) == "S")
                                {
                                    sbLinea.Append("X");
                                    sbLinea.Append(Funcion.LPad(" ", 5, ' '));          // Municipio Residencia
                                }
                                else
                                {
                                    sbLinea.Append(" ");
                                    // Residents get the column 12 city code left-filled to five
                                    // digits, with 0 used when it is null.
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 12, (int)0).ToString(), 5, '0'));          // Municipio Residencia
                                }


                                // Fixed value for this field on every pensioner line.
                                sbLinea.Append("N");                                                  // Incapacitado = > "N"

                                // fechas novedades
                                sbLinea.Append(drPD.GetString(13));
                                sbLinea.Append(drPD.GetString(14));
                                sbLinea.Append(drPD.GetString(15));
                                sbLinea.Append(drPD.GetString(16));
                                sbLinea.Append(drPD.GetString(17));
                                sbLinea.Append(drPD.GetString(18));
                                sbLinea.Append(drPD.GetString(19));
                                sbLinea.Append(drPD.GetString(20));
                                // Fund codes in columns 21 to 25 are padded to six characters,
                                // with a null becoming blanks.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 21, ' ').ToString(), 6, ' '));
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 22, ' ').ToString(), 6, ' '));
                                // For a pensioner abroad, the column 23 code is replaced with
                                // blanks.
                                sbLinea.Append(Funcion.RPad(drPD.GetValue(45).ToString() == "S" ? " " : Funcion.Nvl(drPD, 23, ' ').ToString(), 6, ' '));
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 24, ' ').ToString(), 6, ' '));
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 25, ' ').ToString(), 6, ' '));
                                // Day counts come from columns 26 and 28 of the select list, each
                                // left-filled to two digits.
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(26).ToString(), 2, '0'));
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(28).ToString(), 2, '0'));
                                
                                // A pensioner abroad gets "00" here instead of the column 29
                                // value.
                                if (drPD.GetString(45) == "S")
                                {
                                    sbLinea.Append(Funcion.LPad("0", 2, '0'));          // Dias cotizados Salud
                                }
                                else
                                {
                                    sbLinea.Append(Funcion.LPad(drPD.GetDecimal(29).ToString(), 2, '0'));          // Dias cotizados Salud
                                }


                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(30).ToString(), 2, '0'));          // Dias cotizados CCF
                                // Money fields are left-filled with zeros to a fixed width from
                                // the decimal's default string form. Columns 31 to 44 are read in
                                // select-list order.
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(31).ToString(), 9, '0'));          // Salario IBC AFP
                                // A non-zero rate is right-filled with zeros to seven characters
                                // and any comma is replaced with a point, so 0.16 becomes 0.16000
                                // whether or not the current culture uses a decimal comma; a zero
                                // rate is written as 0.00000.
                                sbLinea.Append(drPD.GetDecimal(32) != 0 ? Funcion.RPad(drPD.GetDecimal(32).ToString(), 7, '0').Replace(",", ".") : "0.00000");     // Tarifa AFP
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(33).ToString(), 9, '0'));          // Aporte obligatorio AFP
                                // Columns 34 and 36 may be null and default to 0 through Nvl; the
                                // other decimal columns here use GetDecimal, which cannot read a
                                // null.
                                sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 34, (int)0).ToString(), 9, '0'));          // Aporte AFE Voluntario Empleado
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(35).ToString(), 9, '0'));       // Cotizado AFP
                                sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 36, (int)0).ToString(), 9, '0'));          // Valor No Retenido
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(37).ToString(), 10, '0'));      // Aporte FSP
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(38).ToString(), 10, '0'));      // Aporte FSP Subsistencia
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(39).ToString(), 7, '0'));       // Cotizado Salud IBC
                                // The column 40 rate is written as 0.00000 when it is zero or when
                                // the pensioner lives abroad; otherwise it gets the same
                                // seven-character treatment as the AFP rate.
                                sbLinea.Append(drPD.GetDecimal(40) != 0 ? drPD.GetString(45) == "S" ? "0.00000" : Funcion.RPad(drPD.GetDecimal(40).ToString(), 7, '0').Replace(",", ".") : "0.00000");     // Tarifa EPS
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(41).ToString(), 9, '0'));       // Aporte UPC

                                // Both branches write nine zeros for the incapacity value; they
                                // differ only in the rate, which is forced to zero for a pensioner
                                // abroad and otherwise comes from column 43.
                                if (drPD.GetString(45) == "S")
                                {
                                    sbLinea.Append(Funcion.LPad("0", 9, '0'));       // Valor Incapacidad
                                    sbLinea.Append("0.00000");       // Tarifa Comp ARL
                                }
                                else
                                {
                                    sbLinea.Append("000000000");       // Valor Incapacidad
                                    sbLinea.Append((drPD.GetDecimal(43) != 0) ? Funcion.RPad(drPD.GetDecimal(43).ToString(), 7, '0').Replace(",", ".") : "0.00000");     // Tarifa Comp ARL
                                }


                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(44).ToString(), 9, '0'));       // Valor Comp ARL
                                // Eighteen blanks reserve this span so that the date fields that
                                // follow start at the same position on every line.
                                sbLinea.Append(Funcion.LPad(" ", 18, ' '));                     // No Uso


                                // fechas
                                EscribirFechaConValidacion(drPD.GetValue(46).ToString(), sbLinea);
                                EscribirFechaConValidacion(drPD.GetValue(47).ToString(), sbLinea);
                                EscribirFechaConValidacion(drPD.GetValue(48).ToString(), sbLinea);

                                // Column 49 defaults to 0 when null and is left-filled to nine
                                // digits.
                                sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 49, (int)0).ToString(), 9, '0'));       // Valor Mesada
                                // The column 50 date is written only for a pensioner abroad;
                                // residents get ten blanks here.
                                if (drPD.GetString(45) == "S")
                                {
                                    EscribirFechaConValidacion(drPD.GetValue(50).ToString(), sbLinea);
                                }
                                else
                                {
                                    EscribirFechaConValidacion(" ", sbLinea);
                                }

                                // Columns 51 and 52 are dates written the same way.
                                EscribirFechaConValidacion(drPD.GetValue(51).ToString(), sbLinea);
                                EscribirFechaConValidacion(drPD.GetValue(52).ToString(), sbLinea);


                                // A single blank is written in this one-character field.
                                sbLinea.Append(Funcion.LPad(" ", 1, ' '));     // INDICADOR DE SUSPENSION TEMPORAL DE COTIZACION - RUTIMP-57
                                // Column 53 is the last one in the select list, read with
                                // GetDecimal and left-filled to nine digits.
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(53).ToString(), 9, '0'));       // INGRESO BRUTO




                                // Same optional replacement as the header, with the returned
                                // builder taking the place of sbLinea.
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);


                                prcHerramientas.GenerarNodoGuia(drPD);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }//termina usig dbCmd

                    // Beneficiary pass: one more type 02 line for each UPC beneficiary recorded
                    // against a detail row of the same form. The LEFT JOIN keeps beneficiaries
                    // with no matching third party, and their code in column 8 then comes back
                    // null.
                    using (IDbCommand dbCmd = Motor.CrearCommand(cnBD))
                    {
                        dbCmd.CommandText = dbCmd.CommandText = "SELECT fb.Sec,"
                        + Motor.Sql.Owner() + "aliasnumero_frth ('FIATIPODOC', fa.codtipodocumento), "
                        + " fa.numdoc, "
                        + " fd.tipocotizante, "
                        + " fa.apellido1, "
                        + " fa.apellido2, "
                        + " fa.nombre1, "
                        + " fa.nombre2, "
                        + " t.CodAlterno, "
                        + " fb.EpsValorUpc, "
                        + Motor.Sql.Owner() + "aliasnumero_frth ('FIATIPODOC', em.codtipodocumento), "
                        + " em.NumDocumento,"
                        + " fd.EXONERASENAICBF "
                        + "FROM Fia_TCL f, "
                        + " FiaDet_TCL fd, "
                        + " Familiar_TPP fa, "
                        + " Empleado_TPP em, "
                        + " FiaBeneficiarioUPC_TCL fb "
                        + " LEFT JOIN Terceros_TCL t "
                        + " ON t.CodTercero = fb.codterceroeps "
                        + "WHERE fd.Periodo = f.Periodo "
                        + "AND fd.SecFormulario = f.SecFormulario "
                        + "AND fb.Periodo = f.Periodo "
                        + "AND fb.SecFormulario = f.SecFormulario "
                        + "AND fb.CodEmpleado = fd.CodEmpleado "
                        + "AND fb.NumVinculacion = fd.NumVinculacion "
                        + "AND fa.CodEmpleado = fb.CodEmpleado "
                        + "AND fa.Consecutivo = fb.ConsecutivoFamiliar "
                        + "AND fa.CodEmpleado = em.CodEmpleado "
                        + "AND em.CodEmpleado = fb.CodEmpleado "
                        + "AND f.Periodo = " + Motor.CrearParam(dbCmd, "Periodo")
                        + " AND f.SecFormulario = " + Motor.CrearParam(dbCmd, "SecFormulario")
                        + " ORDER BY fb.Sec ";

                        // Binds the same Periodo and SecFormulario values as the pensioner pass.
                        Motor.ValorParam(dbCmd, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(dbCmd, "SecFormulario", iSecFormulario);

                        using (IDataReader drPD = dbCmd.ExecuteReader())
                        {
                            // The counter is reset so that progress messages for this pass count
                            // beneficiary rows from 1.
                            iFila = 0;

                            while (drPD.Read())
                            {

                                iFila += 1;
                                if (iFila == 1 || (iFila % 500) == 0)
                                    this.bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 (Beneficiarios UPC) - Fila: " + iFila.ToString());


                                // Clears the builder, which after a special-character replacement
                                // is the builder that call returned.
                                sbLinea.Clear();

                                // LINEA 2 
                                sbLinea.Append("02");                                                 // tipo
                                // Only Sec, the beneficiary's names and document, the EPS code,
                                // the UPC value and the related employee's document come from the
                                // row. All other positions are filled with fixed blanks, zeros or
                                // literals.
                                sbLinea.Append(Funcion.LPad(drPD.GetDecimal(0).ToString(), 7, '0'));  // Sec
                                sbLinea.Append(Funcion.RPad(drPD.GetString(4).Trim(), 20, ' '));      // Apellido 1 (20),
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 5, ' ').ToString().Trim(), 30, ' '));    // Apellido 2 (30),
                                sbLinea.Append(Funcion.RPad(drPD.GetString(6).Trim(), 20, ' '));      // primer nombre (20),
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 7, ' ').ToString().Trim(), 30, ' '));    // segundo nombre (30),
                                // Column 1 is the beneficiary's document-type alias, here
                                // left-aligned in two characters.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 1, " ").ToString(), 2, ' '));  // código tipo documento  (02),
                                sbLinea.Append(Funcion.RPad(drPD.GetString(2), 16, ' '));             // Número Documento
                                sbLinea.Append("00");
                                sbLinea.Append(" ");

                                sbLinea.Append(Funcion.RPad(" ", 20, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 30, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 20, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 30, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 2, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 16, ' '));
                                sbLinea.Append("9");
                                sbLinea.Append(" ");
                                sbLinea.Append("00");

                                sbLinea.Append("000");
                                sbLinea.Append(" ");
                                sbLinea.Append(Funcion.RPad(" ", 8, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 6, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 6, ' '));
                                // Column 8 is the third party's alternate code; a null from the
                                // left join becomes blanks padded to six characters.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 8, " ").ToString(), 6, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 6, ' '));
                                sbLinea.Append(Funcion.RPad(" ", 6, ' '));
                                sbLinea.Append(Funcion.RPad("0", 2, '0'));
                                sbLinea.Append(Funcion.RPad("0", 2, '0'));
                                sbLinea.Append("30");
                                sbLinea.Append(Funcion.RPad("0", 2, '0'));

                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Salario IBC AFP

                                // Rates are written as literal zero strings of the same
                                // seven-character width used on pensioner lines.
                                sbLinea.Append("0.00000");                                                                                          // Tarifa AFP
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Aporte obligatorio AFP
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Aporte AFE Voluntario Empleado
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Cotizado AFP
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Valor No Retenido
                                sbLinea.Append(Funcion.RPad("0", 10, '0'));          // Aporte FSP
                                sbLinea.Append(Funcion.RPad("0", 10, '0'));          // Aporte FSP Subsistencia
                                sbLinea.Append(Funcion.RPad("0", 7, '0'));          // Cotizado Salud IBC

                                sbLinea.Append("0.00000");                                                                                          // Tarifa EPS
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Aporte obligatorio EPS
                                // Column 9 is the beneficiary's UPC value; a null is treated as 0
                                // before being left-filled to nine digits.
                                sbLinea.Append(Funcion.LPad(Funcion.Nvl(drPD, 9, (int)0).ToString(), 9, '0')); // Aporte UPC

                                sbLinea.Append("0.00000");          // Tarifa Comp ARL
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));          // Valor Comp ARL

                                // Columns 10 and 11 are the document-type alias and document
                                // number of the employee the beneficiary is attached to.
                                sbLinea.Append(Funcion.RPad(Funcion.Nvl(drPD, 10, " ").ToString(), 2, ' '));
                                sbLinea.Append(Funcion.RPad(drPD.GetString(11), 16, ' '));
                                // Passing a blank string makes EscribirFechaConValidacion write
                                // ten blanks, so each date slot keeps its width.
                                EscribirFechaConValidacion(" ", sbLinea);
                                EscribirFechaConValidacion(" ", sbLinea);
                                EscribirFechaConValidacion(" ", sbLinea);

                                sbLinea.Append(Funcion.LPad("0", 9, '0'));
                                EscribirFechaConValidacion(" ", sbLinea);
                                EscribirFechaConValidacion(" ", sbLinea);
                                EscribirFechaConValidacion(" ", sbLinea);

                                sbLinea.Append(Funcion.LPad(" ", 1, ' '));
                                // Nine zeros written in the last field of the line.
                                sbLinea.Append(Funcion.RPad("0", 9, '0'));


                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);


                                // Same guide-node then write pairing as the other line types.
                                prcHerramientas.GenerarNodoGuia(drPD);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                            }
                        }//Termina while
                    }//Termina using de cmd
                    // Closes the generated file after all three passes; this must happen before
                    // InsertarArchivoPlano registers it.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Inserta el reporte en la bandeja / tabla ArchivosPlanos
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null);

                    // The request is set to finished only after the file has been stored. Any
                    // exception before this point leaves the request in Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");

                }//Cierra using conexion
            }
            catch (Exception vError)
            {
                // Failures inside the try block are reported and recorded on the request with the
                // full exception text, and are not rethrown to the caller.
                UtilHG.EventoCatch(vError);

                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, vError.ToString());
            }
            finally
            {
              // Closes the connection if it is still open after an error. On success the using
              // block has already disposed it.
              if (cnBD != null && cnBD.State==ConnectionState.Open)
                cnBD.Close();
            }
        }



        /// <summary>
        /// Stores the request XML, request code and the two flags read by Ejecutar, builds a fresh
        /// PeticionBD and moves the request into Proceso with "Iniciando..." before any work runs.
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

            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Parses sParamXML on every call and returns the Valor of the iIndex-th Param under
        /// PeticionReporte/Params. With TipoDato "F" the value is parsed as a yyyy/MM/dd DateTime;
        /// otherwise it comes back as a string. A missing node or a non-numeric Cod makes it throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {

            decimal cod; object valor; string sTipoDato;

            XmlDocument docParametrosSch = new XmlDocument();
            docParametrosSch.LoadXml(sParamXML);

            XmlNode nodoPrincipal = docParametrosSch.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParametros = nodoPrincipal.SelectSingleNode("Params");

            XmlNode nodoActual = nodoParametros.SelectNodes("Param")[iIndex];
            cod = decimal.Parse(nodoActual.SelectSingleNode("Cod").InnerText);

            sTipoDato = nodoActual.SelectSingleNode("TipoDato").InnerText.ToString();

            // Ejecutar treats parameters 0 and 1 as strings, so they are not expected to carry
            // TipoDato "F".
            if (sTipoDato == "F")
                valor = DateTime.ParseExact(nodoActual.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = nodoActual.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }

  


        /// <summary>
        /// Always appends exactly ten characters: the date as yyyy-MM-dd, or ten blanks when the
        /// input is empty, whitespace or unparseable, so one bad date cannot shift the fields after
        /// it.
        /// </summary>
        private void EscribirFechaConValidacion(string Fecha, StringBuilder sbLinea )
        {
            if (string.IsNullOrWhiteSpace(Fecha))
            {
                sbLinea.Append(Funcion.LPad(" ", 10, ' '));
            }
            else
            {
                try
                {
                    // DateTime.Parse follows the current culture, so a string such as a database
                    // date rendered with ToString is read in the same culture that produced it.
                    DateTime fechaParseada = DateTime.Parse(Fecha);
                    // The hyphens in this custom format are literal, so the output is ten
                    // characters whatever the culture's date separator is.
                    sbLinea.Append(string.Format("{0:yyyy-MM-dd}", fechaParseada));
                }
                catch (Exception)
                {
                    sbLinea.Append(Funcion.LPad(" ", 10, ' '));
                }
            }
        }

    }
}
